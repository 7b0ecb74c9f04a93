/*
 * Checks the Hotfix helper extensions against the stub engine: scene-graph lookup and UI wiring,
 * string and JSONNode conversions on good and bad input, Chinese number spelling, URL query
 * parsing, dictionary-of-list helpers, timestamped logging and the HTTP record defaults. Log
 * output is checked by capturing the console, which the stub Debug writes to. Test parallelization
 * is turned off for the whole assembly because Capture swaps the process-wide Console.Out, and the
 * stub engine and GameConfig keep static state that UIManagerTests also changes.
 */
using System;
using System.Collections.Generic;
using System.IO;
using Hotfix;
using SimpleJson;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace Hotfix.Tests
{
    public class HelperTests
    {
        // 捕获Debug/Console输出
        public static string Capture(Action r_action)
        {
            // Console.Out is restored in finally, so a failing assertion inside the action does
            // not leave later tests writing into this buffer.
            TextWriter before = Console.Out;
            StringWriter writer = new StringWriter();
            Console.SetOut(writer);
            try
            {
                r_action();
            }
            finally
            {
                Console.SetOut(before);
            }
            return writer.ToString();
        }

        [Fact]
        public void SceneGraphCalls()
        {
            Transform root = new GameObject("root").transform;
            Transform body = root.CreateEmptyChild("body");
            body.localScale = new Vector3(2, 2, 2);
            // Scale is set to 2 first, so the assertion proves the reset brings it back to one.
            body.ResetPosAulerScale();
            Assert.Equal(Vector3.one, body.localScale);
            Text label = body.CreateEmptyChild("label").gameObject.AddComponent<Text>();
            Toggle toggle = body.gameObject.AddComponent<Toggle>();

            Assert.Same(label, Helper.Find<Text>(root, "body/label"));
            Assert.Same(label, root.gameObject.FindChildComponent<Text>("body/label"));
            Assert.Same(body.gameObject, root.gameObject.FindChildGameObject("body"));
            label.SetTextValue("hello");
            Assert.Equal("hello", label.GetTextValue());
            // The toggle sits on body, and its text is expected to land in the Text of the label
            // child.
            toggle.SetToggleText("on");
            Assert.Equal("on", label.text);

            int clicks = 0;
            // The expected total of 101 can only be 1 + 100. So the second AddOnClick must replace
            // the +10 listener, and GetAndClick must add its listener alongside. AddOnClick is
            // also expected to put a Button without a transition on the label.
            label.AddOnClick(() => clicks += 10);
            label.AddOnClick(() => clicks++);
            Button labelBtn = label.GetComponent<Button>();
            Assert.Equal(Selectable.Transition.None, labelBtn.transition);
            Assert.Same(labelBtn, root.GetAndClick("body/label", () => clicks += 100));
            labelBtn.onClick.Invoke();
            Assert.Equal(101, clicks);

            body.SetIsActive(false);
            Assert.False(body.GetIsActive());
            Assert.False(body.gameObject.GetIsActive());
            body.gameObject.SetIsActive(true);
            Assert.True(body.gameObject.GetIsActive());

            Screen.SetResolution(1280, 720, true);
            Assert.Equal(1280, Helper.GetScreenWidth());
            Assert.Equal(720, Helper.GetScreenHeight());
            // UIParentType is expected to have four values: NORMAL, GAME, DIALOG and MAX.
            Assert.Equal(4, Helper.GetEnumLength<UIParentType>());
        }

        [Fact]
        public void SceneGraphMissingChild()
        {
            Transform root = new GameObject("root").transform;
            string log = Capture(() =>
            {
                Assert.Null(Helper.Find<Text>(root, "none"));
                Assert.Null(root.FindChildComponent<Text>("none"));
                Assert.Null(root.FindChildGameObject("none"));
                Assert.Null(root.GetAndClick("none", () => { }));
                // A null receiver is expected to give null rather than throw. GetIsActive and
                // GetTextValue below likewise give false and an empty string.
                Assert.Null(((Transform)null).FindChildComponent<Text>("none"));
            });
            // The log names both the parent and the missing path, one message for GameObject
            // lookups and one for Component lookups.
            Assert.Contains("找不到子节点GameObject，parent = root , name = none", log);
            Assert.Contains("找不到子节点Component，parent = root , name = none", log);
            Assert.False(((Text)null).GetIsActive());
            Assert.Equal(string.Empty, ((Text)null).GetTextValue());
        }

        [Fact]
        public void Conversions()
        {
            Assert.Equal(12, "12".ToInt());
            Assert.Equal(7, "".ToInt(7));
            Assert.Equal(1.5, "1.5".ToDouble());
            Assert.Equal(2.5f, "2.5".ToFloat());
            Assert.True("True".ToBool());
            Assert.Equal("abc", "abcdef".SubStringByNum(3));
            Assert.Equal("ab", "ab".SubStringByNum(3));

            Assert.True(((JSONNode)"1").ToBool());
            Assert.True(((JSONNode)"true").ToBool());
            Assert.Equal(42, ((JSONNode)"42").ToInt());
            Assert.Equal(9000000000L, ((JSONNode)"9000000000").ToLong());
            Assert.Equal(0.5f, ((JSONNode)"0.5").ToFloat());

            // These cases pin zero handling. A skipped digit inside a group writes 零 (101). A gap
            // between 万 and a lower group that does not start at the thousands place also writes
            // one (1000010), but 1001000 does not. A leading ten keeps its 一 (一十二万). The true flag
            // spells 2 as 两.
            Assert.Equal("一万二千三百四十五", 12345.NumberToFont(false));
            Assert.Equal("一十二万三千四百五十六", 123456.NumberToFont(false));
            Assert.Equal("两", 2.NumberToFont(true));
            Assert.Equal("一百零一", 101.NumberToFont(false));
            Assert.Equal("一十万", 100000.NumberToFont(false));
            Assert.Equal("一百万零一十", 1000010.NumberToFont(false));
            Assert.Equal("一百万一千", 1001000.NumberToFont(false));
            Assert.Equal(new Vector3(1, 2.5f, -3), Helper.StringToPosition("1,2.5,-3"));
            // A character outside the Basic Multilingual Plane, a surrogate pair, is expected to
            // be dropped, leaving the plain letters.
            Assert.Equal("ab", Helper.StringIdentify("a\U0001F600b"));

            UIParentType parsed;
            Assert.True(Helper.EnumTryParse("DIALOG", out parsed));
            Assert.Equal(UIParentType.DIALOG, parsed);

            // When a key repeats in the query, the later value wins: x is 3, not 1.
            Dictionary<string, string> urlParams = Helper.GetUrlParams("http://localhost/a?x=1&y=2&x=3");
            Assert.Equal("3", urlParams["x"]);
            Assert.Equal("2", urlParams["y"]);

            Dictionary<int, List<string>> dic = new Dictionary<int, List<string>>();
            Helper.AddToDictionaryList(ref dic, 1, "a");
            Helper.AddToDictionaryList(ref dic, 1, "b");
            // Removal takes out only the given value and keeps the key with its remaining list.
            Helper.RemoveFromDictionaryList(ref dic, 1, "a");
            Assert.Equal(new[] { "b" }, dic[1]);
        }

        [Fact]
        public void ConversionsOfBadInput()
        {
            // Unparsable text is expected to give 0 or false even when a default is passed.
            // Compare "".ToInt(7) above, where empty text gives the default.
            Assert.Equal(0, "x1".ToInt());
            Assert.Equal(0, "abc".ToDouble(3));
            Assert.False("yes".ToBool(true));
            Assert.False(((JSONNode)null).ToBool());
            // A null node gives the passed default, false unless told otherwise.
            Assert.True(((JSONNode)null).ToBool(true));
            Assert.Equal(0, ((JSONNode)null).ToInt());
            Assert.Equal(0, ((JSONNode)"x").ToLong());
            Assert.Null(0.NumberToFont(false));
            // Zero gives null silently. One hundred million is out of range, so it logs a message
            // and gives null.
            Assert.Contains("数字太大了", Capture(() => Assert.Null(100000000.NumberToFont(false))));
            // Fewer than three comma-separated parts give the zero vector.
            Assert.Equal(Vector3.zero, Helper.StringToPosition("1,2"));

            UIParentType parsed;
            Assert.False(Helper.EnumTryParse("TOP", out parsed));
            // A failed parse still sets the out value, here to NORMAL.
            Assert.Equal(UIParentType.NORMAL, parsed);
            Assert.False(Helper.EnumTryParse("", out parsed));

            // A query part without '=' is expected to log the index error through Debug.LogError,
            // hence the "Error: " prefix, and give an empty dictionary. A null URL gives an empty
            // dictionary without a log.
            string log = Capture(() => Assert.Empty(Helper.GetUrlParams("http://localhost/a?flag")));
            Assert.Contains("Error: Index was outside the bounds of the array.", log);
            Assert.Empty(Helper.GetUrlParams(null));
        }

        [Fact]
        public void LogIsTimestamped()
        {
            string log = Capture(() =>
            {
                Log.Info("hello");
                Log.Error("broken");
            });
            // Each line is a millisecond timestamp, two spaces and the message. Error goes through
            // LogError, so its line begins with the stub's "Error: " before the timestamp.
            Assert.Matches(@"^\d{4}-\d\d-\d\d \d\d:\d\d:\d\d\.\d{3}  hello\r?\nError: \d{4}-\d\d-\d\d \d\d:\d\d:\d\d\.\d{3}  broken", log);
        }

        [Fact]
        public void HttpDataAndResult()
        {
            HttpData data = new HttpData();
            Assert.Equal(GameConfig.HTTP_NUM, data.m_reload);
            Assert.Equal(GameConfig.HTTP_TMOUT, data.m_timeout);
            HttpResult result = new HttpResult();
            // ToString quotes the reply. Inner quotes are backslash-escaped, while non-ASCII text
            // is kept as it is.
            Assert.Equal("error = 0, reply = \"\"", result.ToString());
            result.errCode = 404;
            result.reply = "页面\"不存在\"";
            Assert.Equal("error = 404, reply = \"页面\\\"不存在\\\"\"", result.ToString());
        }
    }
}
