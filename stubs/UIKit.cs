// Stand-in for the UI kit's widgets (global namespace): the fields that the scripts set; nothing is drawn.
using UnityEngine;

public class UIButtonColor : MonoBehaviour
{
	public enum State { Normal, Hover, Pressed, Disabled }
	public State state;
}

public class UIButton : UIButtonColor
{
	public string normalSprite;
	public bool isEnabled = true;
}

public class UILabel : MonoBehaviour
{
	public string text = "";
}

public class UISprite : MonoBehaviour
{
	public string spriteName;
}
