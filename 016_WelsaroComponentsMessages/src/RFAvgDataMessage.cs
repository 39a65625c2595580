/*
 * Carries averaged radio measurements for CDMA, GSM and UMTS with a timestamp as an RF_AVG_DATA
 * message. The text constructor reads a date followed by up to ten numeric fields in a fixed
 * order. GetString and GetObjectList emit the values in that same order, so the field positions
 * are the contract between the writer and the reader.
 */
using System;
using System.Collections.Generic;
using System.Text;
using System.Globalization;

namespace Welsaro.Components.Messages
{
    public class RFAvgDataMessage : Message
    {
        public RFAvgDataMessage(MessageHeader header, System.DateTime timestamp, float ecio, float fer,
            float rxpower, float ctoi, float rxlev, float rxqual, float ecno, float rscp, float rssi, float bler)
            : base(header, MessageTypes.RF_AVG_DATA)
        {
            CDMA_EcIo = ecio;
            CDMA_FER = fer;
            CDMA_RxPower = rxpower;
            GSM_CToI = ctoi;
            GSM_RxLev = rxlev;
            GSM_RxQual = rxqual;
            TimeStamp = timestamp;
            UMTS_BLER = bler;
            UMTS_EcNo = ecno;
            UMTS_RSCP = rscp;
            UMTS_RSSI = rssi;
        }

        public RFAvgDataMessage(MessageHeader header, string message)
            : base(header, MessageTypes.RF_AVG_DATA)
        {
            CultureInfo culture = new CultureInfo("en-US");
			float value;
			
			// parts[0] must be a date readable in en-US. If it is not, DateTime.Parse throws and
			// no message is built, unlike the numeric fields after it.
			string[] parts = message.Split(',');
			TimeStamp = DateTime.Parse(parts[0], culture);
			
			
			// Each numeric field is optional. A field that is missing or fails to parse leaves its
			// property at 0. For example, "date,1.5,,2" sets CDMA_EcIo=1.5, leaves CDMA_FER=0 and
			// sets CDMA_RxPower=2.
			for(int i = 1; i < parts.Length; i++)
			{
				// NumberStyles.Any also accepts thousands separators, currency symbols, exponents
				// and surrounding spaces, so " 1,000 " would not parse here only because the comma
				// was already used to split the fields.
				if(float.TryParse(parts[i], NumberStyles.Any,culture,out value))
				{
					// The index-to-property mapping must match the argument order in GetString:
					// indices 1–3 are CDMA, 4–6 are GSM and 7–10 are UMTS. Any index above 10
					// falls through and is ignored.
					switch(i)
					{
					case 1:
						CDMA_EcIo = value;
						break;
					case 2:
						CDMA_FER = value;
						break;
					case 3:
						CDMA_RxPower = value;
						break;
					case 4:
						GSM_CToI = value;
						break;
					case 5:
						GSM_RxLev = value;
						break;
					case 6:
						GSM_RxQual = value;
						break;
					case 7:
						UMTS_BLER = value;
						break;
					case 8:
						UMTS_EcNo = value;
						break;
					case 9:
						UMTS_RSCP = value;
						break;
					case 10:
						UMTS_RSSI = value;
						break;
					}
				}
			}
        }

        public DateTime TimeStamp { get; private set; }
        public float GSM_RxLev { get; private set; }
        public float GSM_RxQual { get; private set; }
        public float GSM_CToI { get; private set; }
        public float UMTS_RSCP { get; private set; }
        public float UMTS_RSSI { get; private set; }
        public float UMTS_EcNo { get; private set; }
        public float UMTS_BLER { get; private set; }
        public float CDMA_EcIo { get; private set; }
        public float CDMA_RxPower { get; private set; }
        public float CDMA_FER { get; private set; }

		public override string GetString(bool includeHeader)
		{
			CultureInfo culture = new CultureInfo("en-US");

            // TimeStamp uses the default en-US pattern, which drops milliseconds, so a round trip
            // through the text constructor loses sub-second precision.
            return string.Format(culture, "{0},{1},{2},{3},{4},{5},{6},{7},{8},{9},{10},{11}",
                base.GetString(includeHeader), TimeStamp, CDMA_EcIo, CDMA_FER, CDMA_RxPower, GSM_CToI,
                GSM_RxLev, GSM_RxQual, UMTS_BLER, UMTS_EcNo, UMTS_RSCP, UMTS_RSSI);
        }

        public override System.Collections.Generic.List<object> GetObjectList(bool includeHeader)
        {
            // The base list is one nested element at index 0, followed by the timestamp and then
            // the ten values in the same order as the text form.
            return new List<object>
            {
                base.GetObjectList(includeHeader),
                TimeStamp,
                CDMA_EcIo,
                CDMA_FER,
                CDMA_RxPower,
                GSM_CToI,
                GSM_RxLev,
                GSM_RxQual,
                UMTS_BLER,
                UMTS_EcNo,
                UMTS_RSCP,
                UMTS_RSSI
            };
        }

        public override IMessage Clone()
        {
            return new RFAvgDataMessage(Header.Clone(), TimeStamp, CDMA_EcIo, CDMA_FER, 
                CDMA_RxPower, GSM_CToI, GSM_RxLev, GSM_RxQual, UMTS_EcNo, UMTS_RSCP, 
                UMTS_RSSI,UMTS_BLER);
        }
    }
}
