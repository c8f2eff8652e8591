using System.Collections.Generic;
using UnityEngine;

// An animation of the level's scene (a pooled "anim_in_game" object with a UISprite on the level atlas). Its frames
// are the atlas sprites framePrefix + frame number, numFrames of them from frameOneId, zero-padded to its length
// ("bird_" and "01": bird_01, bird_02...), played at fps. animType "random" waits minRandom to maxRandom seconds
// (at random) on the first frame between two plays; any other type loops. posX/posY is the top-left corner in scene
// units, like the props.
public class AnimInGame : MonoBehaviour {

	public const string TYPE_RANDOM = "random";

	private UISprite m_sprite;
	private AnimData m_data;
	private List<string> m_frames;
	private int m_frame;
	private float m_time;
	private float m_pause;

	public void SetData(AnimData data) {
		m_data = data;
		m_sprite = GetComponent<UISprite>();

		m_frames = new List<string>();
		int first = int.Parse(data.frameOneId);
		for (int i = 0; i < data.numFrames; i++) {
			m_frames.Add(data.framePrefix + (first + i).ToString().PadLeft(data.frameOneId.Length, '0'));
		}

		gameObject.name = data.name;
		transform.localScale = Vector3.one;
		transform.localPosition = new Vector3(data.posX + data.width / 2, data.posY - data.height / 2, 0);
		m_sprite.width = data.width;
		m_sprite.height = data.height;
		m_sprite.depth = data.depth;

		m_frame = 0;
		m_time = 0;
		m_pause = NextPause();
		m_sprite.spriteName = m_frames.Count > 0 ? m_frames[0] : string.Empty;
	}

	void Update() {
		if (m_data == null || m_frames.Count < 2 || m_data.fps <= 0) {
			return;
		}
		m_time += Time.deltaTime;
		if (m_pause > 0) {
			if (m_time < m_pause) {
				return;
			}
			m_time -= m_pause;
			m_pause = 0;
		}
		float frameTime = 1f / m_data.fps;
		while (m_time >= frameTime && m_pause <= 0) {
			m_time -= frameTime;
			m_frame++;
			// back on the first frame after the last one: a random animation waits before playing again
			if (m_frame >= m_frames.Count) {
				m_frame = 0;
				m_pause = NextPause();
			}
		}
		m_sprite.spriteName = m_frames[m_frame];
	}

	private float NextPause() {
		if (m_data.animType == TYPE_RANDOM) {
			return Random.Range((float)m_data.minRandom, (float)m_data.maxRandom);
		}
		return 0;
	}
}
