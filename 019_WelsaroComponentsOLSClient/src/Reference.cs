#pragma warning disable 1591

namespace Welsaro.Components.OLSClient {
    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Xml", "2.0.50727.4927")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.Xml.Serialization.XmlTypeAttribute(AnonymousType=true, Namespace="http://schemas.datacontract.org/2004/07/UplinkDataService")]
    [System.Xml.Serialization.XmlRootAttribute(Namespace="http://schemas.datacontract.org/2004/07/UplinkDataService", IsNullable=false)]
    public partial class ArrayOfUplinkScore {
        
        private ArrayOfUplinkScoreUplinkScore[] uplinkScoreField;
        
        private string[] textField;
        
        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute("UplinkScore")]
        public ArrayOfUplinkScoreUplinkScore[] UplinkScore {
            get {
                return this.uplinkScoreField;
            }
            set {
                this.uplinkScoreField = value;
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlTextAttribute()]
        public string[] Text {
            get {
                return this.textField;
            }
            set {
                this.textField = value;
            }
        }
    }
    
    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Xml", "2.0.50727.4927")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.Xml.Serialization.XmlTypeAttribute(AnonymousType=true, Namespace="http://schemas.datacontract.org/2004/07/UplinkDataService")]
    public partial class ArrayOfUplinkScoreUplinkScore {
        
        private string fileNameField;
        
        private string aNIField;
        
        private string dNISField;
        
        private decimal insGainField;
        
        private decimal scoreField;
        
        private System.DateTime timeStampUTCField;
        
        /// <remarks/>
        public string FileName {
            get {
                return this.fileNameField;
            }
            set {
                this.fileNameField = value;
            }
        }
        
        /// <remarks/>
        public string ANI {
            get {
                return this.aNIField;
            }
            set {
                this.aNIField = value;
            }
        }
        
        /// <remarks/>
        public string DNIS {
            get {
                return this.dNISField;
            }
            set {
                this.dNISField = value;
            }
        }
        
        /// <remarks/>
        public decimal InsGain {
            get {
                return this.insGainField;
            }
            set {
                this.insGainField = value;
            }
        }
        
        /// <remarks/>
        public decimal Score {
            get {
                return this.scoreField;
            }
            set {
                this.scoreField = value;
            }
        }
        
        /// <remarks/>
        public System.DateTime TimeStampUTC {
            get {
                return this.timeStampUTCField;
            }
            set {
                this.timeStampUTCField = value;
            }
        }
    }
}

#pragma warning restore 1591
