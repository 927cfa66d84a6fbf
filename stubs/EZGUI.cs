// Stand-in for the EZ GUI package, which can't be had here: only what the game's files call. Nothing is
// drawn; each control keeps what it would show.
using UnityEngine;

public interface IUIObject {}

public delegate void EZValueChangedDelegate(IUIObject obj);

public class UIPanel : MonoBehaviour {
	public void BringIn() { gameObject.SetActive(true); }
	public void Dismiss() { gameObject.SetActive(false); }
}

public class UIButton : MonoBehaviour, IUIObject {
	private EZValueChangedDelegate ValueChanged;
	public void SetValueChangedDelegate(EZValueChangedDelegate Delegate) { ValueChanged = Delegate; }
	/// <summary>Stands in for a touch on the button.</summary>
	public void Tap() { ValueChanged(this); }
}

public class SpriteText : MonoBehaviour {
	public string Text;
}

public class PackedSprite : MonoBehaviour {
	public int PlayingAnim = -1;
	public void PlayAnim(int Index) { PlayingAnim = Index; }
}

public class SimpleSprite : MonoBehaviour {
	public Texture texture;
	public float width, height;
}
