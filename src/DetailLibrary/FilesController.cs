/*
 * Saves an uploaded form file under wwwroot/physical with a fresh GUID name that keeps the
 * original extension. It then returns the relative path, the new name and the extension so the
 * client can refer to the stored file.
 */
using System.IO;
using System.Threading.Tasks;
using Microsoft.AspNetCore.Mvc;

namespace Portals.ObroLin.API.DetailLibrary
{
    [Route("api/files")]
    public class FilesController : Controller
    {
        [HttpPost]
        [Microsoft.AspNetCore.Authorization.Authorize]
        public async Task<IActionResult> UploadFile(Microsoft.AspNetCore.Http.IFormFile file)
        {
            // A missing or zero-length upload gets a 200 plain-text reply rather than an error
            // status.
            if (file == null || file.Length == 0)
                return Content("file not selected");

            // Example: an upload named report.pdf is stored as a new GUID followed by ".pdf".
            var filename = System.Guid.NewGuid().ToString() + Path.GetExtension(file.FileName);
            var virtualPath = "physical/" + filename;
            var path = Path.Combine(
                    Directory.GetCurrentDirectory(), "wwwroot", "physical",
                    filename);

            using (var stream = new FileStream(path, FileMode.Create))
            {

                await file.CopyToAsync(stream);
            }

            return Ok(new { FilePath = virtualPath, FileName = filename, FileType = Path.GetExtension(file.FileName) });
        }
    }
}
