/*
 * Checks a JSON string against the schema in Data_records\jsonRecord.schema.json. The constructor
 * reads the schema file and stores both texts in a ValidateRequest. Validate then parses both with
 * Newtonsoft.Json.Schema and returns whether the JSON conforms, along with the list of errors.
 */
using System.Collections.Generic;

using Newtonsoft.Json.Linq;
using Newtonsoft.Json.Schema;

using System.IO;

namespace NorneMex.Json
{
    class JsonSchemaValidator
    {
        private bool loadedOK;

        /// <summary>
        /// A relative path, resolved against the process's current working directory.
        /// </summary>
        private string schemaJsonFilePath = @"Data_records\jsonRecord.schema.json";
        private string myschemaJson = "";
        ValidateRequest request;

        public JsonSchemaValidator(string json)
        {
            request = new ValidateRequest();
            // The file is read on every construction, so each validation rereads the schema.
            loadedOK = Load_Json(schemaJsonFilePath);

            request.Schema = myschemaJson;
            request.Json = json;
        }

        private bool Load_Json(string jsonPath)
        {
            if (!File.Exists(jsonPath))
            { 
                // If there is no file, myschemaJson stays empty and the request carries an empty
                // schema.
                return false;
            }
            // The using declaration disposes the reader when the method returns.
            using var reader = new StreamReader(jsonPath);
            myschemaJson = reader.ReadToEnd();

            return true;
        }

        public ValidateResponse Validate()
        {
            // Parse the schema
            var jSchema = JSchema.Parse(request.Schema);

            // Parse the json
                var input = JToken.Parse(request.Json);

                // Validate the json against the schema, storing any validation errors in messages
                IList<ValidationError> messages;
                // Malformed schema or JSON text throws from the Parse calls before this point.
                // Otherwise IsValid gathers every violation into messages rather than stopping at
                // the first one.
                var valid = input.IsValid(jSchema, out messages);

                // Assemble the response object
                var response = new ValidateResponse
                {
                    Valid = valid,
                    Errors = messages
                };

                return response;
        }
    }

    public class ValidateRequest
    {
        public string Json { get; set; }
        public string Schema { get; set; }
    }

    public class ValidateResponse
    {
        public bool Valid { get; set; }
        public IList<ValidationError> Errors { get; set; }
    }
}
