/*
 * Warning text and description with a list of delete options of caller-chosen type T.
 */
using System.Collections.Generic;

namespace Quaredex.DTO
{
  public class DeviceModelInUseWarning<T>
  {
    public string Warning { get; set; }

    public string Description { get; set; }

    public List<T> DeleteOptions { get; set; }
  }
}
