/*
 * Who last changed the reference data and when, plus a string-to-string session map serialised
 * through the dictionary key converter.
 */
using Newtonsoft.Json;
using System;
using System.Collections.Generic;

namespace Quaredex.DTO.Admin
{
    public class ReferenceDataResponse
    {
        public string LastModifiedBy { get; set; }

        public DateTime LastModfiedDate { get; set; }

        [JsonConverter(typeof(DictionaryKeysAreNotPropertyNamesJsonConverter))]
        public Dictionary<string, string> ReferenceSessions { get; set; }
    }
}
