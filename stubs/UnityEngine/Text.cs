// A stand-in for the Unity engine's UI text: it holds its text, and draws nothing.
namespace UnityEngine.UI;

public class Text : Component
{
    public string text = "";
}
