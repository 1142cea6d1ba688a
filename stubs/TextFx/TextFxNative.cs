// Stand-in for the bought TextFx package: a text widget whose Text the game sets.
using UnityEngine;

namespace TextFx
{
	public class TextFxNative : MonoBehaviour
	{
		public string Text;
	}
}
