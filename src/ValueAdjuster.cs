using UnityEngine;

/// <summary>
/// Debug widget: an integer shown in a label, moved by step with the minus and plus buttons. Every
/// new value, set from code or by a tap, goes to onValueChangedHandler.
/// </summary>
public class ValueAdjuster : MonoBehaviour {
	public UILabel label;
	public GameObject btnMinus;
	public GameObject btnPlus;
	public int step = 1;
	public OnValueChanged onValueChangedHandler;

	private int m_value;

	void Start()
	{
		UIEventListener.Get(btnMinus).onClick = OnClickMinus;
		UIEventListener.Get(btnPlus).onClick = OnClickPlus;
	}

	public void SetValue(int value)
	{
		m_value = value;
		label.text = value.ToString();
		if (onValueChangedHandler != null)
			onValueChangedHandler(value);
	}

	void OnClickMinus(GameObject go)
	{
		SetValue(m_value - step);
	}

	void OnClickPlus(GameObject go)
	{
		SetValue(m_value + step);
	}

	public delegate void OnValueChanged(int value);
}
