/*
 * Fills one friend row from a FriendData, with the first name, the small picture URL and an
 * optional click handler added to the checkbox.
 */
using UnityEngine;

public class FriendView : MonoBehaviour
{
    public UILabel labelName;
	public CheckBox checkBox;
    public LoadingFBPic fbPicture;

    public FriendData data;

    public void Init(FriendData _friend, CheckBox.onClick _callbackFriendClick = null)
    {
        data = _friend;
        labelName.text = data.firstname;
        fbPicture.Init(data.pictureUrlSmall);

        if (_callbackFriendClick != null)
        {
            // Handlers are added with +=, so each Init call with a callback adds one more.
            checkBox.onClickHandler += _callbackFriendClick;
        }
    }
}
