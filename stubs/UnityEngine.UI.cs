// Stand-in for Unity's UnityEngine.UI: the parts of its UI that src/ sets, holding their values
// plainly.
namespace UnityEngine.UI;

public class Text : Component
{
    public string text = "";
}

public class Image : Component
{
    public Color color = new Color(1f, 1f, 1f);
}

public class Outline : Component
{
    public Color effectColor;
}
