// Small replacement for the NGUI widgets the scripts use: a label's text, and whether the pointer is
// over a UI widget (the host sets it while it presses a button).
using UnityEngine;

public class UILabel : MonoBehaviour
{
	public string text;
}

public static class UICamera
{
	public static bool isOverUI;
}
