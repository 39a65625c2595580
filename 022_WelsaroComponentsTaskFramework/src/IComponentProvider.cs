/*
 * Component container contract: load registrations from a config section, optionally from a named
 * file, map types by name, then resolve one component or a whole list. GetComponent returns
 * object, so callers cast.
 */
using System.Collections.Generic;

namespace Welsaro.Components.TaskFramework
{
    public interface IComponentProvider
    {
        void Load(string sectionName);
        void Load(string configFileName, string sectionName);
        void RegisterType(System.Type fromType, System.Type toType, string name);
        object GetComponent<T>();
        object GetComponent<T>(string name);
        IEnumerable<T> GetComponentList<T>();
        IEnumerable<T> GetComponentList<T>(string name);
    }
}
