/*
 * Describes the JSON report: a header with file version, instrument serial number and session id,
 * followed by Measurements built by getJsonMeasurement, each holding TestSteps. The constructors
 * create the lists so items can be added at once.
 */
using System.Collections.Generic;

namespace NorneMex.Json
{
    public class JsonRecordsLog
    {
        public string file_version { get; set; }
        public string instrument_sn { get; set; }
        public string session_id { get; set; }
        public List<Measurement> measuerements { get; set; }
        private string jsonfileVersion = "1.00";

        public JsonRecordsLog()
        {
            // Created here so callers can Add measurements without a null check.
            this.measuerements = new List<Measurement>();
        }

        public void setUpHeader(string instrument_sn, string session_id)
        {
            // The chained assignment stores "1.00" in both the private field and the serialized
            // file_version.
            this.file_version = jsonfileVersion = "1.00";
            this.instrument_sn = instrument_sn;
            this.session_id = session_id;
        }
    }

    public class Measurement
    {
        public string record_num { get; set; }
        public string date { get; set; }
        public string overall_result { get; set; }
        public string device_class { get; set; }
        public List<TestStep> test_steps { get; set; }

        public Measurement()
        {
            // Always starts as an empty list, which getJsonMeasurement adds to directly.
            test_steps = new List<TestStep>();
        }
    }

    public class TestStep
    {
        public string name { get; set; }
        public string value { get; set; }
        public string unit { get; set; }
        public string param { get; set; }
        public string limit { get; set; }
        public string result { get; set; }

        public TestStep()
        {
            // Every field starts as "NOT_USED", so any field that no section fills serializes as
            // that text rather than null.
            name = "NOT_USED";
            value = "NOT_USED";
            unit = "NOT_USED";
            param = "NOT_USED";
            limit = "NOT_USED";
            result = "NOT_USED";
        }
    }
}
