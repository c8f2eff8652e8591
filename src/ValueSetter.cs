using UnityEngine;

/// <summary>
/// Debug widget: a number shown in a label, moved by step with the minus and plus buttons. Every
/// new value, set from code or by a tap, goes to onValueChangedHandler.
/// </summary>
public class ValueSetter : MonoBehaviour {
	public UILabel label;
	public GameObject btnMinus;
	public GameObject btnPlus;
	public double step = 1;
	public OnValueChanged onValueChangedHandler;

	private double m_value;

	void Start()
	{
		UIEventListener.Get(btnMinus).onClick = OnClickMinus;
		UIEventListener.Get(btnPlus).onClick = OnClickPlus;
	}

	public void SetValue(double value)
	{
		m_value = value;
		label.text = value.ToString("0.##");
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

	public delegate void OnValueChanged(double value);
}
