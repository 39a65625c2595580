/*
 * Holds the COM port of a tethered call-control device, reads and writes it as the comport
 * attribute of a tetheredconfig element, and copies itself when cloned.
 */
using System;
using System.Xml.Linq;
using Welsaro.Components.MVVM;

namespace Welsaro.Nomad.Data.Tasks
{
    public class TetheredConfig : ViewModelBase, ICloneable
    {
        private string _comPort;

        public TetheredConfig()
        {
            COMPort = string.Empty;
        }

        public TetheredConfig(TetheredConfig config)
        {
            COMPort = config.COMPort;
        }

        public string COMPort
        {
            get
            {
                return _comPort;
            }
            set
            {
                _comPort = value;
                OnPropertyChanged("COMPort");
            }
        }

        public XElement GetXElement()
        {
            // XAttribute rejects a null value, so a null port is stored and written as an empty
            // string.
            if (string.IsNullOrEmpty(COMPort))
                COMPort = string.Empty;
            return new XElement("tetheredconfig", new XAttribute("comport", COMPort));
        }

        public void ParseElement(XElement element)
        {
            // A missing attribute leaves the current port unchanged rather than clearing it.
            if (IsAttributeValid(element, "comport"))
            {
                COMPort = element.Attribute("comport").Value;
            }
        }

        private static bool IsAttributeValid(XElement element, string attributename)
        {
            return element.Attribute(attributename) != null;
        }

        public object Clone()
        {
            // Copies through the copy constructor, so the clone carries the same port string.
            return new TetheredConfig(this);
        }
    }
}
