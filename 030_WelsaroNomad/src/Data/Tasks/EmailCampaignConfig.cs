/*
 * Holds email campaign options with property-change notification, XML round-tripping and
 * validation through IDataErrorInfo. The Count and IntervalInSeconds setters remember the previous
 * value, and when the indexer is queried for an out-of-range value the validator restores that
 * previous value into the field and returns a message.
 */
using System;
using System.Linq;
using System.Text;
using System.Xml.Serialization;
using Welsaro.Components.MVVM;
using System.Xml.Linq;
using System.ComponentModel;

namespace Welsaro.Nomad.Data.Tasks
{
    public class EmailCampaignConfig : ViewModelBase, IDataErrorInfo
    {
        private uint _count;
        private uint _intervalInSeconds;
        /// <summary>
        /// Previous values saved by the Count and IntervalInSeconds setters, used only as rollback
        /// targets during validation.
        /// </summary>
        private uint _tempCount;
        private uint _tempIntervalInSeconds;
        private string _toAddress;

        /// <summary>
        /// Plain auto-property: unlike the others, changing it raises no PropertyChanged.
        /// </summary>
        public bool CampaignEnabled { get; set; }
        public string ToAddress
        {
            get { return _toAddress; }
            set
            {
                if (_toAddress == value)
                    return;
                _toAddress = value;
                OnPropertyChanged("ToAddress");
            }
        }
        public uint Count
        {
            get { return _count; }
            set
            {
                if (_count == value)
                    return;
                _tempCount = _count;
                _count = value;
                OnPropertyChanged("Count");
            }
        }
        public uint IntervalInSeconds 
        {
            get { return _intervalInSeconds; }
            set
            {
                if (_intervalInSeconds == value)
                    return;
                _tempIntervalInSeconds = _intervalInSeconds;
                _intervalInSeconds = value;
                OnPropertyChanged("IntervalInSeconds");
            }
        }

        /// <summary>
        /// Count and IntervalInSeconds start at 0, which both validators reject.
        /// </summary>
        public EmailCampaignConfig()
        {
            ToAddress = string.Empty;
        }

        #region IDataErrorInfo

        [XmlIgnore]
        public string Error
        {
            // No object-level error is ever reported; only the per-property indexer validates.
            get { return string.Empty; }
        }

        public string this[string propertyName]
        {
            get
            {
                // Null means valid; property names other than Count and IntervalInSeconds always
                // return null.
                string result = null;

                switch (propertyName)
                {
                    case "Count":
                        result = ValidateCount();
                        break;
                    case "IntervalInSeconds":
                        result = ValidateIntervalInSeconds();
                        break;
                }

                return result;
            }
        }

        private string ValidateIntervalInSeconds()
        {
            // Range is 30 to 8640 inclusive. E.g. interval 60 set to 20: the setter keeps 60 in
            // _tempIntervalInSeconds, this check sees 20 < 30, puts 60 back in the field and
            // returns the message.
            if (this._intervalInSeconds < 30 || this._intervalInSeconds > 8640)
            {
                // The rollback writes the field directly, so no PropertyChanged is raised for the
                // restored value.
                this._intervalInSeconds = this._tempIntervalInSeconds;
                return "Interval must be between 30 and 8640!";
            }
            return null;
        }

        private string ValidateCount()
        {
            // Same pattern for 1 to 1000 emails: Count 10 set to 5000 has _count back at 10 once
            // this runs, and the message is returned.
            if (this._count < 1 || this._count > 1000)
            {
                this._count = this._tempCount;
                return "Number of emails must be between 1 and 1000!";
            }
            return null;
        }
        #endregion

        public override string ToString()
        {
            StringBuilder str = new StringBuilder();
            str.AppendLine("--- Email Campaign Configuration ---");
            str.AppendFormat("Enabled: {0}", this.CampaignEnabled);
            str.AppendLine();
            str.AppendFormat("Recipient Address: {0}", this._toAddress);
            str.AppendLine();
            str.AppendFormat("Number of Emails: {0}", this._count);
            str.AppendLine();
            str.AppendFormat("Interval Between Emails: {0}", this._intervalInSeconds);
            str.AppendLine();
            str.AppendLine();

            return str.ToString();
        }

        public XElement GetXElement()
        {
            return new XElement("emailcampaignconfig",
                                new XAttribute("campaignenabled", this.CampaignEnabled),
                                new XAttribute("toaddress", this.ToAddress),
                                new XAttribute("count", this.Count),
                                new XAttribute("intervalinseconds", this.IntervalInSeconds)
                                );
        }

        public void ParseElement(XElement element)
        {
            // All four attributes are required: a missing one makes Attribute return null and the
            // Value access throws, and a malformed value makes the parse throw, leaving earlier
            // properties already set.
            this.CampaignEnabled = bool.Parse((element.Attribute("campaignenabled")).Value);
            this.ToAddress = (element.Attribute("toaddress")).Value;
            // Count and IntervalInSeconds go through their setters, so their prior values become
            // the rollback targets.
            this.Count = uint.Parse((element.Attribute("count")).Value);
            this.IntervalInSeconds = uint.Parse((element.Attribute("intervalinseconds")).Value);
        }

        public EmailCampaignConfig Clone()
        {
            EmailCampaignConfig newEmailCampaignConfig = new EmailCampaignConfig();

            newEmailCampaignConfig.CampaignEnabled = this.CampaignEnabled;
            newEmailCampaignConfig.Count = this.Count;
            newEmailCampaignConfig.IntervalInSeconds = this.IntervalInSeconds;
            // A null or empty address becomes string.Empty in the copy; otherwise string.Copy
            // gives the copy its own string instance.
            if (!string.IsNullOrEmpty(this.ToAddress))
            {
                newEmailCampaignConfig.ToAddress = string.Copy(this.ToAddress);
            }
            else
            {
                newEmailCampaignConfig.ToAddress = string.Empty;
            }
            return newEmailCampaignConfig;
        }
    }
}
