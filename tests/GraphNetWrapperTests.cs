/*
 * Checks that GraphNetWrapper's drawn frame and background layer resize with the surface at four
 * entries per pixel: 200 * 100 * 4 = 80000, and after SetSize, 30 * 20 * 4 = 2400.
 */
using Fenlato.UIUtilities.OpenGL.DotNet;
using Xunit;

namespace DSO.Tests
{
    public class GraphNetWrapperTests
    {
        [Fact]
        public void DrawAndBackgroundLayerFollowTheSurfaceSize()
        {
            using (var graph = new GraphNetWrapper(200, 100))
            {
                Assert.Equal(80000, graph.Draw().Length);
                Assert.Equal(80000, graph.GetBackgroundLayer().Length);

                graph.SetSize(30, 20);
                Assert.Equal(2400, graph.Draw(false).Length);
                Assert.Equal(2400, graph.GetBackgroundLayer().Length);
            }
        }
    }
}
