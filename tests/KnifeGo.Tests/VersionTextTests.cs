/*
 * Checks that GVersion.UpdateVerStr writes "Ver" plus Application.version to its Text, and adds
 * the channel's first letter in parentheses only when the channel is not empty.
 */
using UnityEngine;
using UnityEngine.UI;
using Xunit;

namespace KnifeGo.Tests
{
    public class VersionTextTests
    {
        [Fact]
        public void VersionTextNamesTheChannelByItsFirstLetterOnlyWhenThereIsOne()
        {
            var go = new GameObject("Version");
            var version = go.AddComponent<GVersion>();

            version.UpdateVerStr("googleplay");
            Assert.Equal("Ver " + Application.version + "(g)", go.GetComponent<Text>().text);

            version.UpdateVerStr(string.Empty);
            Assert.Equal("Ver " + Application.version, go.GetComponent<Text>().text);
        }
    }
}
