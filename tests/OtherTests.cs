/*
 * Tests for the UILevel widget and the Yu_Util delayed call. UILevel's private fields are filled
 * by reflection through Set.
 */
using System.Reflection;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

namespace Tests
{
    public class OtherTests : GameTest
    {
        [Fact]
        public void UILevelShowsItsNumberAndStateColour()
        {
            GameObject go = new GameObject("level");
            UILevel level = go.AddComponent<UILevel>();
            Image bg = go.AddComponent<Image>();
            Text text = go.AddComponent<Text>();
            Set(level, "bgImage", bg);
            Set(level, "levelText", text);
            Set(level, "inactiveColor", Color.black);
            Set(level, "completedColor", new Color(0, 1, 0));
            level.SetLevel(7);
            // Setting state recolours the background at once, with no other call.
            level.state = UILevel.State.completed;
            Assert.Equal("7", text.text);
            Assert.True(bg.color == new Color(0, 1, 0));
            level.state = UILevel.State.inactive;
            Assert.True(bg.color == Color.black);
        }

        static void Set(object target, string field, object value)
        {
            // GetField does not find a private field declared on a base class, so such a field
            // would give null and SetValue would throw.
            target.GetType().GetField(field, BindingFlags.Instance | BindingFlags.NonPublic).SetValue(target, value);
        }

        [Fact]
        public void DelayToInvokeDoRunsTheActionAfterItsDelay()
        {
            int runs = 0;
            Com_Audio.Instance.StartCoroutine(Yu_Util.DelayToInvokeDo(() => runs++, 0.5f));
            // 0.48 s is just short of the 0.5 s delay, so nothing has run yet. 0.04 s later it has
            // run, and another second shows it ran only once.
            Run("wait 0.48");
            Assert.Equal(0, runs);
            Run("wait 0.04", "wait 1");
            Assert.Equal(1, runs);
        }
    }
}
