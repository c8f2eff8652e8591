/*
 * Serializable root holding lists of tutorial definitions and character presets.
 */
using System;
using System.Collections.Generic;

[Serializable]
public class TutorialFileData
{
    public List<TutorialData> tutorialList;
    public List<CharacterPresetData> presetList;
}
