// Start and scene switching through Home, and QFrame timers.
using System.Linq;
using QFrame;
using UnityEngine;
using UnityEngine.StandIn;
using Xunit;

namespace Tests
{
    /// <summary>
    /// Each test calls Boot first, then drives commands and frames, and checks the native messages
    /// collected since the last ClearNative.
    /// </summary>
    public class StartTests : Host
    {
        [Fact]
        public void LoadSceneReportsLoadThenAssetsThenAnswersAtOnceForTheCurrentScene()
        {
            Boot();
            Run("Home LoadScene Sex Selection");
            Assert.Equal(new[] { "native: _loadSceneComplete(Sex Selection)", "native: _loadSceneAssetsComplete(Sex Selection)" }, Native());
            Assert.Equal("Sex Selection", UnityEngine.SceneManagement.SceneManager.GetActiveScene().name);
            Assert.Equal(1, PlayerPrefs.GetInt(Help.CHARATER_IS_CHANGE));

            // Clearing first makes the second check see only what the repeat load of the already
            // active scene reports: the load message followed by the current-scene success message
            // instead of the assets message.
            ClearNative();
            Player.Program.Run("Home LoadScene Sex Selection");
            Assert.Equal(new[] { "native: _loadSceneComplete(Sex Selection)", "native: _unityShowCurrentSceneSuccess(Sex Selection)" }, Native());
        }

        [Fact]
        public void SceneLoaderGoesThroughHomeAndHomeSurvivesTheSwitch()
        {
            Boot();
            Run("SceneLoader LoadScene Character Setup");
            Assert.Contains("native: _loadSceneAssetsComplete(Character Setup)", Native());
            // After the switch, an object named Home is still found while the SceneLoader object
            // is not.
            Assert.NotNull(GameObject.Find("Home"));
            Assert.Null(GameObject.Find("SceneLoader"));
        }

        /// <summary>
        /// Stands in for a handler whose IsReady answer the test flips by hand to hold back or
        /// release the assets-complete message.
        /// </summary>
        class SlowHandler : ISceneLoadEventHandler
        {
            public bool ready;
            public bool IsReady() { return ready; }
            public void OnPreLoadScene(string sceneName) { }
            public void OnPostLoadScene(string sceneName) { }
        }

        [Fact]
        public void AssetsCompleteWaitsForHandlersButNotPastTheTimeout()
        {
            Boot();
            var handler = new SlowHandler();
            Home.instance.RegisterLoadEvent(handler);
            Player.Program.Run("Home LoadScene Sex Selection");
            // While the handler reports not ready, thirty frames pass with only the load message
            // sent; the assets message is held back.
            Engine.RunFrames(30);
            Assert.Equal(new[] { "native: _loadSceneComplete(Sex Selection)" }, Native());
            handler.ready = true;
            Engine.RunFrames(10);
            Assert.Contains("native: _loadSceneAssetsComplete(Sex Selection)", Native());

            // The handler is made not ready again and never released, so the assets message for
            // the second scene can only come from the wait giving up within 3.5 seconds of frames.
            handler.ready = false;
            ClearNative();
            Player.Program.Run("Home LoadScene Character Setup");
            Engine.RunFrames((int)(3.5f / Engine.DeltaTime));
            Assert.Contains("native: _loadSceneAssetsComplete(Character Setup)", Native());
        }

        [Fact]
        public void ClearCharacterDefaultAssetBundleMarksTheCharacterChanged()
        {
            Boot();
            Assert.Equal(0, PlayerPrefs.GetInt(Help.CHARATER_IS_CHANGE));
            Run("Home ClearCharacterDefaultAssetBundle");
            Assert.Equal(1, PlayerPrefs.GetInt(Help.CHARATER_IS_CHANGE));
        }

        [Fact]
        public void TimeTasksFireOnceOrRepeatUntilRemoved()
        {
            Boot();
            int once = 0, repeat = 0;
            TimeManager.instance.AddTimeTask("once", 0.5f, false, () => once++);
            TimeManager.instance.AddTimeTask("repeat", 0.5f, true, () => repeat++);
            // 0.45 seconds stays under the 0.5-second delay, so the one-shot task has not fired
            // yet.
            Engine.RunFrames((int)(0.45f / Engine.DeltaTime));
            Assert.Equal(0, once);
            Engine.RunFrames((int)(1.6f / Engine.DeltaTime));
            Assert.Equal(1, once);
            Assert.Equal(3, repeat);
            Assert.True(TimeManager.instance.RemoveTimeTask("repeat"));
            // Removing the one-shot task fails because it is expected to be gone once it has
            // fired.
            Assert.False(TimeManager.instance.RemoveTimeTask("once"));
            // Sixty more frames leave the repeat count at 3, showing the removed task no longer
            // runs.
            Engine.RunFrames(60);
            Assert.Equal(3, repeat);
        }
    }
}
