// Stand-in for Unity's UI components: the texts that the scripts read and write.
namespace UnityEngine.UI;

public class Text : Component { public string text; }
public class InputField : Component { public string text = ""; }
