/*
 * Base for settings classes; it checks every data-annotation attribute on the object's own
 * properties and throws ValidationException on failure.
 */
using System.ComponentModel.DataAnnotations;

namespace Portals.ObroLin.SharedKernel.Configuration
{
    public abstract class ValidatableConfiguration
    {
        public virtual void Validate()
        {
            Validator.ValidateObject(this, new ValidationContext(this), true);
        }
    }
}
