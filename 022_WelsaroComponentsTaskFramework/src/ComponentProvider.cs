/*
 * Wraps one Unity container. Load fills it from a Unity configuration section, RegisterType adds
 * mappings in code, and the GetComponent methods resolve instances from it. UniqueInstance gives a
 * process-wide instance configured from the "tasks" section of tasks.config. Instances built with
 * the public constructor have their own empty container.
 */
using System;
using System.Configuration;
using Unity;
using Microsoft.Practices.Unity.Configuration;
using System.Collections.Generic;
using System.Linq;
using log4net;

namespace Welsaro.Components.TaskFramework
{
    public class ComponentProvider : IComponentProvider
    {
        /// <summary>
        /// Together with the double null check in UniqueInstance, volatile lets readers skip the
        /// lock once the instance is published. It also keeps other threads from seeing a
        /// half-built reference.
        /// </summary>
        private static volatile ComponentProvider _instance;
        private static readonly object SyncRoot = new object();
        protected ILog LogTo { get; private set; }

        private readonly IUnityContainer _container = new UnityContainer();

        public ComponentProvider()
        {
            this.LogTo = log4net.LogManager.GetLogger(string.Format("{0} ", GetType()));
        }
        public static ComponentProvider UniqueInstance
        {
            get
            {
                if (_instance == null)
                {
                    lock (SyncRoot)
                    {
                        if (_instance == null)
                        {
                            // The container is configured before the instance is assigned to
                            // _instance, so no thread sees an unloaded provider. If Load throws,
                            // _instance stays null, the exception reaches the caller, and the next
                            // access tries again.
                            var instance = new ComponentProvider();
                            instance.Load("tasks.config", "tasks");
                            _instance = instance;
                        }
                    }
                }

                return _instance;
            }
        }

        public void Load(String sectionName)
        {
            // The as cast yields null when the section is missing or of another type, and the next
            // line then throws NullReferenceException. Unlike the file overload, this one logs
            // nothing.
            var section = ConfigurationManager.GetSection(sectionName) as UnityConfigurationSection;
            section.Containers.Default.Configure(_container);
        }

        public void Load(String configFileName, String sectionName)
        {
            try
            {
                var configFile = new ExeConfigurationFileMap { ExeConfigFilename = configFileName };
                var config = ConfigurationManager.OpenMappedExeConfiguration(configFile, ConfigurationUserLevel.None);
                var section = config.GetSection(sectionName) as UnityConfigurationSection;

                section.Containers.Default.Configure(this._container);
            }
            catch (Exception e)
            {
                this.LogTo.Error("Exception when loading ComponentProvider", e);
                // A bare throw rethrows after logging and keeps the original stack trace.
                throw;
            }
        }

        public void RegisterType(Type fromType, Type toType, String name)
        {
            this._container.RegisterType(fromType, toType, name);
        }

        /// <summary>
        /// The registration without a name.
        /// </summary>
        public Object GetComponent<T>()
        {
            return this.GetComponent<T>(null);
        }

        /// <summary>
        /// On any resolve failure this logs the error and returns null, so callers must check for
        /// null and cast the result. A null name selects the unnamed registration.
        /// </summary>
        public Object GetComponent<T>(String name)
        {
            try
            {
                return this._container.Resolve<T>(name);
            }
            catch(Exception x)
            {
                this.LogTo.ErrorFormat("Failed to get component {0} : {1}", name, x);
            }

            return null;
        }

        public IEnumerable<T> GetComponentList<T>()
        {
            return this._container.ResolveAll<T>();
        }

        /// <summary>
        /// Unity keeps one registration per type and name, so the list holds at most that one.
        /// </summary>
        public IEnumerable<T> GetComponentList<T>(String name)
        {
            // ToList resolves every match at once. Resolve exceptions surface here, unlike
            // GetComponent, which catches them.
            return this._container.Registrations.Where(registration => registration.RegisteredType == typeof(T) && registration.Name == name).Select(registration => this._container.Resolve<T>(registration.Name)).ToList();
        }
    }
}
