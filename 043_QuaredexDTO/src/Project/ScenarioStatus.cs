/*
 * Progress of one scenario in a project: the test name, scenario labels and device labels as
 * string maps serialised through the dictionary key converter. It also holds sample, reviewed,
 * completed and required counts, a QC review rate, and modified and created times. Unlike
 * CompletedScenarios, it keeps labels as maps.
 */
using Newtonsoft.Json;
using System;
using System.Collections.Generic;

namespace Quaredex.DTO.Project
{
    public class ScenarioStatus

    {

        public int ProjectId { get; set; }

     
        public int ScenarioId  { get; set; }

    
        public string TestName { get; set; }


        [JsonConverter(typeof(DictionaryKeysAreNotPropertyNamesJsonConverter))]
        public Dictionary<string, string> ScenarioLabels { get; set; }

        [JsonConverter(typeof(DictionaryKeysAreNotPropertyNamesJsonConverter))]
        public Dictionary<string, string> QuaredexDeviceLabels { get; set; }

        public int SampleCount { get; set; }

        public int ReviewedCount { get; set; }

        public int QCReviewRate { get; set; }

        public int CompletedCount { get; set; }

        public int RequiredSamplesCount { get; set; }

        public DateTime LastModifiedDate { get; set; }

        public DateTime CreatedDateTime { get; set; }

    }
}
