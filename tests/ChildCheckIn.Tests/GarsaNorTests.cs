/*
 * Round-trips values through MathHelper and SerializationHelper, and checks that writing to a file
 * held open by another stream fails. Each file test works in its own new temporary folder and
 * deletes it afterwards.
 */
using System;
using System.IO;
using System.Xml.Serialization;
using GarsaNor.Helpers;
using Xunit;

namespace ChildCheckIn.Tests
{
    /// <summary>
    /// Checks the public calls of GarsaNor that are free of WPF types.
    /// </summary>
    public class GarsaNorTests
    {
        #region Tests

        [Theory]
        [InlineData("2 3/4", 2.75)]
        [InlineData("1/3", 1.0 / 3)]
        [InlineData("10 1/10", 10.1)]
        public void MathHelper_ConvertsBetweenDecimalsAndMixedNumbers(string mixedNumber, double value)
        {
            // Each row is checked in both directions with exact equality, so "1/3" must parse to
            // exactly 1.0 / 3 and 10.1 must print as "10 1/10".
            Assert.Equal(mixedNumber, MathHelper.ConvertDecimalToMixedNumber(value));
            Assert.Equal(value, MathHelper.ConvertMixedNumberToDecimal(mixedNumber));
        }

        [Fact]
        public void SerializationHelper_ReadsBackWhatItWrote()
        {
            // The folder does not exist before Serialize runs, so Serialize has to create it for
            // the read to succeed.
            var folder = Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString());
            var serializer = new XmlSerializer(typeof(string[]));
            try
            {
                SerializationHelper.Serialize(folder, "settings.xml", serializer, new[] { "a", "b" });

                Assert.Equal(new[] { "a", "b" }, (string[])SerializationHelper.Deserialize(folder, "settings.xml", serializer));
            }
            finally
            {
                Directory.Delete(folder, true);
            }
        }

        [Fact]
        public void SerializationHelper_ThrowsWhenTheFileIsLocked()
        {
            var folder = Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString());
            Directory.CreateDirectory(folder);
            try
            {
                // FileShare.None keeps the file locked until the using block ends, and that
                // happens before the finally block deletes the folder. ThrowsAny also accepts
                // subclasses of IOException.
                using (new FileStream(Path.Combine(folder, "settings.xml"), FileMode.Create, FileAccess.Write, FileShare.None))
                {
                    Assert.ThrowsAny<IOException>(() => SerializationHelper.Serialize(folder, "settings.xml", new XmlSerializer(typeof(string[])), new[] { "a" }));
                }
            }
            finally
            {
                Directory.Delete(folder, true);
            }
        }

        #endregion
    }
}
