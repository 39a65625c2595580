using System;
using System.Xml.Linq;

namespace Welsaro.Nomad.Data
{
    /// <summary>
    /// An item kept by a <see cref="Repository{T}"/>: found again by its ID and written out as one
    /// XML element of the repository's file.
    /// </summary>
    public interface IRepositoryItem
    {
        Guid ID { get; set; }

        XElement GetXElement();
    }
}
