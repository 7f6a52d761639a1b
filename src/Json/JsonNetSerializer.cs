/*
 * Writes an object as indented JSON through NLog loggers named "Json" and "JsonRecords", after
 * storing the device id in the NLog configuration variable DeviceId. The records variant also
 * checks the written JSON against a schema through JsonSchemaValidator. Both methods report
 * failure by returning false and logging to NLog's internal logger instead of throwing.
 */
using Newtonsoft.Json;
using NLog;
using NLog.Layouts;
using Newtonsoft.Json.Schema;
using System;

namespace NorneMex.Json
{
    class JsonNetSerializer
    {

        /// <summary>
        /// Separate logger names allow NLog rules to treat the two outputs differently.
        /// </summary>
        static NLog.Logger loggerJson = NLog.LogManager.GetLogger("Json");
        static NLog.Logger loggerJsonRecords = NLog.LogManager.GetLogger("JsonRecords");

        public static bool SerializeObject(object value, string deviceId)
        {
            try
            {
                ///prevent appending old logs
                string id_name = "DeviceId";

                // This must be set before the Info call so the write sees this device's id. The
                // variable is global configuration, so the id in effect is whichever caller set it
                // last.
                NLog.LogManager.Configuration.Variables[id_name] = (SimpleLayout)deviceId;
                //serialize to JSON and write it in json file 
                string json = Newtonsoft.Json.JsonConvert.SerializeObject(value, Formatting.Indented);
                loggerJson.Info(json);
            }
            catch (Exception ex)
            {
                NLog.Common.InternalLogger.Error(ex, "Error when custom JSON serialization");
                // Any failure, including a serialization exception, returns false and is reported
                // only to the internal log.
                return false;
            }


            return true;
        }

        public static bool SerializeRecordsToJson(object value, string deviceId)
        {
            try
            {
                ///prevent appending old logs
                string id_name = "DeviceId";

                NLog.LogManager.Configuration.Variables[id_name] = (SimpleLayout)deviceId;
                //serialize to JSON and write it in json file 
                string json = Newtonsoft.Json.JsonConvert.SerializeObject(value, Formatting.Indented);
                // The JSON is logged before validation, so output that fails the schema is still
                // written, and the method then returns false.
                loggerJsonRecords.Info(json);


                // VALIDATION OF JSON FILE via schema
                JsonSchemaValidator jsonSchemaValidation = new JsonSchemaValidator(json);
                // Parse errors in the schema or JSON text throw out of Validate, and the catch
                // below turns them into false.
                ValidateResponse response = jsonSchemaValidation.Validate();

                if (!response.Valid)
                {
                    foreach (ValidationError error in response.Errors)
                    {
                        // Each schema error is logged separately before the method returns false.
                        NLog.Common.InternalLogger.Error(error.Message, "Error with JSON records serialization");
                    }

                    return false;
                }
            }
            catch (Exception ex)
            {
                //this will only log the message to the internal NLog log:
                NLog.Common.InternalLogger.Error(ex, "Error with JSON records serialization");
                return false;
            }

            return true;
        }
    }
}
