// Stand-in for the bought NGUI package: the two widgets that the game's scripts name.
using UnityEngine;

public class UILabel : MonoBehaviour { }

public class UISprite : MonoBehaviour
{
	public Color color;
}
