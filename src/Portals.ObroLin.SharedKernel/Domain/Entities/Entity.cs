/*
 * Base of domain entities: a settable Guid Id that the audit log reads.
 */
using System;

namespace Portals.ObroLin.SharedKernel.Domain.Entities
{
    public abstract class Entity
    {
        public Guid Id { get; set; }
    }
}
