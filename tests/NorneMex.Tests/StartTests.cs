/*
 * Checks that the record layouts for models H_0 and T_2 load and pass both layout checks, and that
 * two logo images are built into the assembly's WPF resource stream.
 */
using NorneMex.Json;
using System.Collections;
using System.Linq;
using System.Resources;
using Xunit;

namespace NorneMex.Tests
{
    public class StartTests
    {
        [Theory]
        [InlineData("H_0")]
        [InlineData("T_2")]
        public void Record_layout_of_each_model_loads_and_checks(string model)
        {
            JsonRecord layout = Records.Layout(model);

            Assert.True(layout.Check_Json());
            Assert.True(layout.Set_positions());
        }

        [Fact]
        public void Logos_are_wpf_resources()
        {
            using (ResourceReader reader = new ResourceReader(typeof(JsonRecord).Assembly.GetManifestResourceStream("NorneMex.g.resources")))
            {
                // WPF stores resource keys lower-cased with forward slashes, so the expected paths
                // are written that way.
                string[] keys = reader.Cast<DictionaryEntry>().Select(e => (string)e.Key).ToArray();

                Assert.Contains("logos/t_2/logo.png", keys);
                Assert.Contains("ui/logo.png", keys);
            }
        }
    }
}
