/*
 * Serves the front-end settings over HTTP. A GET to api/front-end-config returns the injected
 * FrontEndConfiguration as the response body, and that object carries the required
 * EnableProjectCalculation flag.
 */
using System.ComponentModel.DataAnnotations;
using Microsoft.AspNetCore.Mvc;
using Portals.ObroLin.SharedKernel.Configuration;

namespace Portals.ObroLin.API.Application
{
    [Route("api/front-end-config")]
    public class ConfigurationController : Controller
    {
        private readonly FrontEndConfiguration _configuration;

        public ConfigurationController(
            FrontEndConfiguration configuration)
        {
            _configuration = configuration;
        }

        [HttpGet]
        public IActionResult GetConfiguration()
        {
            // Ok serializes the whole configuration object, so any property added to
            // FrontEndConfiguration is also sent to the client.
            return Ok(_configuration);
        }
    }

    [ApplicationConfiguration("FrontEnd")]
    public class FrontEndConfiguration : ValidatableConfiguration
    {
        [Required]
        public bool EnableProjectCalculation { get; set; }
    }
}
