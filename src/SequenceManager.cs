using System.Collections.Generic;

// Runs a list of steps one after the other: each step calls Next when it is done, or AddEventWhenPopupClose
// when it opened a popup, so that the next step starts once every popup has closed. After the last step the
// end function runs.
public class SequenceManager {
	public delegate void fct();

	private List<fct> m_functions;
	private fct m_onSequenceEnd;
	private int m_index;

	public void Init(List<fct> functions) {
		m_functions = functions;
	}

	public void StartSequence(fct onSequenceEnd) {
		m_onSequenceEnd = onSequenceEnd;
		m_index = -1;
		Next();
	}

	public void Next() {
		if (m_functions == null) {
			return;
		}
		m_index++;
		if (m_index < m_functions.Count) {
			m_functions[m_index]();
		} else if (m_onSequenceEnd != null) {
			m_onSequenceEnd();
		}
	}

	public void AddEventWhenPopupClose() {
		Singleton<GlobalEventListener>.Instance.AddEventListener<int>(Constants.ALL_POPUPS_CLOSED, OnAllPopupsClosed);
	}

	public void Destroy() {
		Singleton<GlobalEventListener>.Instance.RemoveEventListener<int>(Constants.ALL_POPUPS_CLOSED, OnAllPopupsClosed);
		m_functions = null;
		m_onSequenceEnd = null;
	}

	private void OnAllPopupsClosed(int count) {
		Singleton<GlobalEventListener>.Instance.RemoveEventListener<int>(Constants.ALL_POPUPS_CLOSED, OnAllPopupsClosed);
		Next();
	}
}
