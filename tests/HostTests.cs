using System.IO;
using Host;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

// The host's typed commands against a tiny scene.
public class HostTests
{
    public class Greeter : MonoBehaviour
    {
        public InputField nameField;
        public Text label;

        public void Greet()
        {
            label.text = "Hello " + nameField.text;
        }

        public void Times(int n)
        {
            label.text = label.text + " x" + n;
        }
    }

    [Fact]
    public void ClickTypeAndShowReachTheLiveComponents()
    {
        EngineHost.Reset();
        Kit.Scene("Tiny", () =>
        {
            Transform canvas = Kit.Make("Canvas", null, typeof(RectTransform)).transform;
            Greeter greeter = Kit.Add<Greeter>("Greeter", canvas);
            greeter.nameField = Kit.Add<InputField>("Name", canvas);
            greeter.label = Kit.Add<Text>("label", canvas);
        });
        EngineHost.LoadScene("Tiny");
        StringWriter output = new StringWriter();

        Commands.Execute("type Greeter.nameField Ann Lee", output);
        Commands.Execute("click Greeter.Greet", output);
        Commands.Execute("click Greeter@Greeter.Times 3", output);
        Commands.Execute("click Greeter.Nothing", output);
        Commands.Execute("click Nobody.Greet", output);
        Assert.True(Commands.Execute("# a comment", output));
        Commands.Execute("show", output);
        Assert.False(Commands.Execute("quit", output));

        string[] lines = output.ToString().Split('\n', System.StringSplitOptions.RemoveEmptyEntries);
        Assert.Equal(4, lines.Length);
        Assert.StartsWith("error: Greeter has no method Nothing", lines[0]);
        Assert.StartsWith("error: no component type 'Nobody'", lines[1]);
        Assert.Equal("Scene: Tiny", lines[2].TrimEnd());
        Assert.Equal("Text label: Hello Ann Lee x3", lines[3].TrimEnd());
    }
}
