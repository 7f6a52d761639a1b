// Stand-in for the Newtonsoft.Json.Schema package: only the members that NorneMex calls, with the
// validation handed to NJsonSchema.
using System.Collections.Generic;
using System.Linq;
using Newtonsoft.Json.Linq;

namespace Newtonsoft.Json.Schema
{
    public class JSchema
    {
        private NJsonSchema.JsonSchema schema;

        public static JSchema Parse(string json)
        {
            return new JSchema { schema = NJsonSchema.JsonSchema.FromJsonAsync(json).GetAwaiter().GetResult() };
        }

        internal IList<ValidationError> Validate(JToken token)
        {
            return schema.Validate(token).Select(e => new ValidationError { Message = e.ToString() }).ToList();
        }
    }

    /// <summary>
    /// Carries only Message, unlike the library's ValidationError, which also gives the path, line
    /// position and error type.
    /// </summary>
    public class ValidationError
    {
        public string Message { get; set; }
    }

    public static class SchemaExtensions
    {
        public static bool IsValid(this JToken source, JSchema schema, out IList<ValidationError> errorMessages)
        {
            errorMessages = schema.Validate(source);
            return errorMessages.Count == 0;
        }
    }
}
