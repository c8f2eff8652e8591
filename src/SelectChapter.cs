/*
 * A map button that shows a chapter's story number with up to three digit sprites and selects that
 * chapter when clicked. A static field remembers the last selected button. Tween uses it to play
 * the previous button's scale and alpha tweens forward and the new button's in reverse, so their
 * looks swap. Set must run before any click because it stores the ChapterList that OnClick and
 * Tween use.
 */
using UnityEngine;

public class SelectChapter : MonoBehaviour
{
	public UISprite digit1;
	public UISprite digit10;
	public UISprite digit100;
	public TweenScale tweenScale;
	public TweenAlpha tweenAlpha;
	
	private MapChapterSetter mapChapterSetter;
	
	public ChapterData Chapter { get { return mChapter; } }
	private ChapterData mChapter;
	
	private ChapterList chapterList;
	
	private int index;

	private static SelectChapter previousSelectedChapterButton;

	void OnEnable ()
	{
		mapChapterSetter = Singleton<MapChapterSetter>.Instance;
	}
	
	public void Set (int chapterIndex, ChapterList chapterList)
	{
		index = chapterIndex;
		this.chapterList = chapterList;
		
		mChapter = Singleton<MapDataController>.Instance.map.chapters[chapterIndex];
		
		int chapterNum = mChapter.idStory;
		
		// For example, idStory 7 shows only the ones sprite, "roulette_chapter_7", centred.
		if (chapterNum < 10)
		{
			digit10.enabled = false;
			digit100.enabled = false;
			digit1.transform.localPosition = Vector3.zero;
			digit1.spriteName = "roulette_chapter_" + chapterNum;
		}
		else if (chapterNum < 100)
		{
			digit10.enabled = true;
			digit100.enabled = false;
			
			// For example, 42 becomes "42": the tens sprite uses '4' and moves left by a quarter
			// of a digit's width, and the ones sprite uses '2' and moves right by the same amount.
			string str = "" + chapterNum;
			digit1.transform.localPosition = Vector3.right * digit1.width * 0.25f;
			digit1.spriteName = "roulette_chapter_" + str[1];
			digit10.transform.localPosition = Vector3.left * digit1.width * 0.25f;
			digit10.spriteName = "roulette_chapter_" + str[0];
		}
		else
		{
			digit10.enabled = true;
			digit100.enabled = true;
			
			string str = "" + chapterNum;
			// With three digits the hundreds sprite sits on the left and the ones on the right,
			// each half a digit's width from the centre.
			digit1.transform.localPosition = Vector3.right * digit1.width * 0.5f;
			digit1.spriteName = "roulette_chapter_" + str[2];
			digit10.transform.localPosition = Vector3.zero;
			digit10.spriteName = "roulette_chapter_" + str[1];
			digit100.transform.localPosition = Vector3.left * digit1.width * 0.5f;
			digit100.spriteName = "roulette_chapter_" + str[0];
		}
	}
	
	private void OnClick () {
		mapChapterSetter.SetChapter(mChapter);
		chapterList.ScrollToChapter(index);
		Tween(this);


	}
	
	public void Tween (SelectChapter newChapter)
	{
		// Clicking the already selected button changes nothing, not even chapterList.ChapterIndex.
		if (newChapter == previousSelectedChapterButton)
			return;
		
		if (previousSelectedChapterButton != null)
		{
			previousSelectedChapterButton.tweenScale.Play(true);
			previousSelectedChapterButton.tweenAlpha.Play(true);
		}
		
		newChapter.tweenScale.Play(false);
		newChapter.tweenAlpha.Play(false);
		chapterList.ChapterIndex = index;
		previousSelectedChapterButton = newChapter;
	}
}
