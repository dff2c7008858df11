using System;

namespace Portals.ObroLin.Core.SubDomain.Commands.Projects
{
    /// <summary>
    /// The body of PUT api/projects/{id}, which ProjectsController applies itself; it is never sent.
    /// </summary>
    public class UpdateProjectCommand : CreateProjectCommand
    {
        public Guid Id { get; set; }
    }
}
