using UnityEngine;

/// <summary>
/// A tap toggles the box and calls onClickHandler with the new value; setting IsChecked from code
/// only shows it.
/// </summary>
public class CheckBox : MonoBehaviour {
	public GameObject checkMark;
	public onClick onClickHandler;

	private bool m_checked;

	public bool IsChecked
	{
		get { return m_checked; }
		set
		{
			m_checked = value;
			checkMark.SetActive(value);
		}
	}

	void OnClick()
	{
		IsChecked = !m_checked;
		if (onClickHandler != null)
			onClickHandler(m_checked);
	}

	public delegate void onClick(bool value);
}
