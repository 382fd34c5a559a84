using UnityEngine;
using Xunit;

namespace Program.Tests
{
    public class WindowStackTests
    {
        [Fact]
        public void ShowKeepsOneWindowPerNameAndHideTakesItOff()
        {
            EngineLoop.Reset();
            PSYManager manager = new GameObject("UIRoot").AddComponent<PSYManager>();
            manager.Show(PSYWindow.Locker, PSYParams.Empty);
            PSYController first = manager.windowStack[PSYWindow.Locker];
            manager.Show(PSYWindow.Locker, PSYParams.Empty);
            Assert.Same(first, manager.windowStack[PSYWindow.Locker]);
            Assert.True(manager.WindowExists(PSYWindow.Locker));

            manager.Hide(PSYWindow.Locker);
            Assert.False(manager.WindowExists(PSYWindow.Locker));
            for (int i = 0; i < 5; i++)
            {
                EngineLoop.Frame(0.1f);
            }
            Assert.True(first == null);
            EngineLoop.Reset();
        }
    }
}
