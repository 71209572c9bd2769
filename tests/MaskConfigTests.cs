/*
 * Tests of MaskConfig, a disposable mask description over a native mask. Setting MaskType to a
 * preset fills the mask points, which are kept as culture-formatted strings, and sets the
 * mask-usage flags. A type outside the presets marks the mask user defined and clears them.
 * Disposing releases the native mask and may be repeated. serialize writes XML that XmlSerializer
 * reads back without a MaskType element.
 */
using System;
using System.IO;
using System.Xml.Serialization;
using Fenlato.DSO.DotNet.SystemFramework;
using Xunit;

namespace DSO.Tests
{
    public class MaskConfigTests
    {
        [Fact]
        public void MaskTypeFillsThePresetPointsAndFlags()
        {
            using (var mask = new MaskConfig())
            {
                string changed = null;
                // Only the first name raised is kept, so later notifications from the same
                // assignment cannot overwrite it.
                mask.PropertyChanged += (s, e) => changed = changed ?? e.PropertyName;
                mask.MaskType = (maskType)19;
                Assert.Equal("MaskType", changed);
                Assert.Equal((maskType)19, mask.MaskType);
                Assert.Equal(Convert.ToString(0.3), mask.x1);
                Assert.Equal(Convert.ToString(0.59), mask.y6);
                Assert.True(mask.bFindMaxMargin && mask.bMaskUsingx5x6_y5y6 && !mask.bIsUserDefined);
                Assert.Equal(0.0015, mask.targetHitRatio);

                mask.MaskType = (maskType)1;
                Assert.False(mask.bFindMaxMargin);
                // targetHitRatio keeps its value across the change to another preset, while
                // bFindMaxMargin is cleared.
                Assert.Equal(0.0015, mask.targetHitRatio);
            }
        }

        [Fact]
        public void TypeOutsidePresetsIsUserDefined()
        {
            using (var mask = new MaskConfig())
            {
                // The mask goes through type 0 first; the switch to User_Defined is then expected
                // to leave the points and usage flags cleared.
                mask.MaskType = (maskType)0;
                mask.MaskType = maskType.User_Defined;
                Assert.True(mask.bIsUserDefined);
                Assert.False(mask.bMaskUsingx1x4);
                Assert.Equal(Convert.ToString(0), mask.x1);
            }
        }

        [Fact]
        public unsafe void DisposeTwiceFreesTheNativeMaskOnce()
        {
            var mask = new MaskConfig();
            mask.Dispose();
            Assert.True(mask.getNative() == null);
            // The second call is expected to return without error now that the native mask is
            // gone.
            mask.Dispose();
        }

        [Fact]
        public void SerializeWritesXmlThatReadsBack()
        {
            string path = Path.GetTempFileName();
            using (var mask = new MaskConfig())
            {
                mask.MaskType = (maskType)6;
                mask.marginPercent = 12.5;
                mask.serialize(path);
            }
            // The type itself is not written, so the reader below must get the preset points and
            // flags of type 6 from the XML alone.
            Assert.DoesNotContain("MaskType", File.ReadAllText(path));
            using (var reader = File.OpenRead(path))
            using (var read = (MaskConfig)new XmlSerializer(typeof(MaskConfig)).Deserialize(reader))
            {
                Assert.Equal(Convert.ToString(0.6), read.x5);
                Assert.Equal(Convert.ToString(0.65), read.y6);
                Assert.True(read.bMaskUsingx5x6_y5y6 && read.bMaskUsingx1x4 && !read.bMaskUsingy3y4);
                Assert.Equal(12.5, read.marginPercent);
            }
            File.Delete(path);
        }
    }
}
