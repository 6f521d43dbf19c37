// Stand-in for TextMesh Pro: TextMeshProUGUI, the UI text component.
namespace TMPro
{
    public class TextMeshProUGUI : TMP_Text
    {
    }
}
