// Stand-in for Unity's TwirlEffect image effect (a camera script): it holds the twirl's radius and
// centre; nothing is drawn.
using UnityEngine;

public class TwirlEffect : MonoBehaviour
{
	public Vector2 radius = new Vector2(0.3f, 0.3f);
	public Vector2 center = new Vector2(0.5f, 0.5f);
}
