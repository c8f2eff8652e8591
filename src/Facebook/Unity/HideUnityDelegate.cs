namespace Facebook.Unity
{
    using System;

    /// <summary>
    ///  
    /// Delegate for a call to Pause/Resume your game when the native
    /// mobile dialogs are popped up.  To add listener to your game.
    /// <code>OnHideUnity += { isUnityShown in if(isUnityShown) {}else{}  }</code>
    /// </summary>
    public delegate void HideUnityDelegate(bool isUnityShown);
}
