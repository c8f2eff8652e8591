/*
 * Parses the tutorial JSON resource into TutorialData objects stored on TutorialDataController's
 * tutorialFileData. Init loads the text once, guarded by a static flag, and hands it to
 * LoadTutorialFile, which reads the "tutos" object and passes its "tuto" list to LoadTutorials.
 * Each tutorial's "step" entry becomes one or more phases through LoadPhase, and each key inside a
 * phase names a step type dispatched to a Load…Data method returning a StepData subclass.
 * Reloading clears and refills the existing lists rather than appending.
 */
using UnityEngine;
using MiniJSON;
using System.Collections.Generic;
using System;

public class TutorialLoader : Singleton<TutorialLoader>
{
	public const string PATH_TUTO =                                         "resource.master.resource.tuto.tuto";
	
	/// <summary>
	/// Static, so the guard holds across instances; it is set only after parsing returns, so an
	/// exception during loading leaves it false and a later Init tries again.
	/// </summary>
	static bool mStarted = false;
	
	protected TutorialLoader() { }

	
	//load tutorial file
	public  void Init()
	{
		if (!mStarted)
		{
			TextFile textFile = Singleton<ResourceDataController>.Instance.Load<TextFile>(PATH_TUTO);
			LoadTutorialFile( textFile.text );
			
			mStarted = true;
		}
	}
    static Dictionary<string, int> ht;
	
	
    void LoadTutorialFile( string file )
    {
		Dictionary<string,System.Object> d = Json.Deserialize( file ) as Dictionary<string,System.Object>;
        if( d == null ) { DebugExt.Log( "Tutorial file issue" ); }
        Dictionary<string, System.Object> root = JsonUtil.GetDictionary(d, "tutos");
		
        TutorialDataController control = Singleton<TutorialDataController>.Instance;
        if( control == null ) { return; }
        // An existing TutorialFileData object is reused, so references held elsewhere see the
        // refreshed lists.
        if( control.tutorialFileData == null ) { control.tutorialFileData = new TutorialFileData(); }
        TutorialFileData tutorialFileData = control.tutorialFileData;

        LoadTutorials( JsonUtil.GetList( root, "tuto" ), tutorialFileData );
    }

    /// <summary>
    /// Fills presetList from an array of preset objects, clearing earlier entries first; each
    /// position, offset or size is built from a pair of numeric keys, such as posXChar and posYChar
    /// for characterPosition.
    /// </summary>
    void LoadPreset( List< System.Object > jsonPresetRoot, TutorialFileData tutorialFileData )
    {
        if( tutorialFileData.presetList == null ) { tutorialFileData.presetList = new List< CharacterPresetData >(); }
        else { tutorialFileData.presetList.Clear(); }
        for( int i=0; i<jsonPresetRoot.Count; i++)
        {
            Dictionary<string,System.Object> jsonPreset = jsonPresetRoot[i] as Dictionary<string,System.Object>;
            CharacterPresetData presetData = new CharacterPresetData();
            presetData.name = JsonUtil.GetString(jsonPreset,"name");
            presetData.buttonTextId = JsonUtil.GetString(jsonPreset,"idTextBtn");
            presetData.characterPosition = JsonUtil.GetVector2(jsonPreset, "posXChar", "posYChar");
            presetData.bubblePosition = JsonUtil.GetVector2(jsonPreset, "posXBulle", "posYBulle");
            presetData.buttonPosition = JsonUtil.GetVector2(jsonPreset, "posXButton", "posYButton");
            presetData.textPosition = JsonUtil.GetVector2(jsonPreset, "posXText", "posYText");
            presetData.buttonTextOffset = JsonUtil.GetVector2(jsonPreset, "offsetTxtBtnX", "offsetTxtBtnY");
            presetData.flipCharacter = JsonUtil.GetBool(jsonPreset,"flipChar");
            presetData.flipBubble = JsonUtil.GetBool(jsonPreset, "flipBulle");
            presetData.characterName = JsonUtil.GetString(jsonPreset,"character");
            presetData.bubbleSpritename = JsonUtil.GetString(jsonPreset,"bulle");
            presetData.fontName = JsonUtil.GetString(jsonPreset,"font");
            presetData.bubbleSize = JsonUtil.GetVector2(jsonPreset, "widthBulle", "heightBulle");
            presetData.textSize = JsonUtil.GetVector2(jsonPreset, "widthText", "heightText");
            presetData.buttonSize = JsonUtil.GetVector2(jsonPreset, "widthBtn", "heightBtn");
            presetData.fontSize = JsonUtil.GetInt( jsonPreset, "fontSize" );
            tutorialFileData.presetList.Add(presetData);
        }
    }

    /// <summary>
    /// Rebuilds tutorialList in JSON array order; condition is parsed only when the key is present
    /// and otherwise left at its default.
    /// </summary>
    void LoadTutorials(List<System.Object> jsonTutorialRoot, TutorialFileData tutorialFileData)
    {
        if (tutorialFileData.tutorialList == null) { tutorialFileData.tutorialList = new List<TutorialData>(); }
        else { tutorialFileData.tutorialList.Clear(); }
        for( int i=0; i<jsonTutorialRoot.Count; i++)
        {
            Dictionary<string,System.Object> jsonTutorial = jsonTutorialRoot[i] as Dictionary<string,System.Object>;
            TutorialData data = new TutorialData();
            data.id = JsonUtil.GetString(jsonTutorial, "id");
            data.levelId = JsonUtil.GetString(jsonTutorial, "levelId");
            data.type = JsonUtil.GetString(jsonTutorial, "type");
            Dictionary<string, System.Object> jsonLaunch = JsonUtil.GetDictionary(jsonTutorial, "condition");
            if (jsonLaunch != null) { data.condition = JsonUtil.GetGameCondition(jsonLaunch); }
            data.phases = new List<TutorialData.PhaseData>();
            // step may be an array or a single object: "step": [{…}, {…}] yields two phases, while
            // "step": {…} yields one.
            if (JsonUtil.IsList(jsonTutorial, "step"))
            {
                List<System.Object> jsonPhases = JsonUtil.GetList(jsonTutorial, "step");
                for (int j = 0; j < jsonPhases.Count; j++)
                {
                    // Each array element is cast directly to a dictionary, so a non-object element
                    // throws InvalidCastException.
                    data.phases.Add(LoadPhase(tutorialFileData, (Dictionary<string, object>)jsonPhases[j]));
                }
            }
            else { data.phases.Add(LoadPhase(tutorialFileData, JsonUtil.GetDictionary(jsonTutorial,"step") )); }
            tutorialFileData.tutorialList.Add(data);
        }
    }

    /// <summary>
    /// Builds one phase from a JSON object whose keys are step types, e.g. {"popup": {…},
    /// "waitClick": {…}} gives a popup step and a waitClick step. Steps are added in the order the
    /// dictionary enumerates its keys, and a key with no matching case is dropped from the phase
    /// with only a warning, so a misspelt step type never runs.
    /// </summary>
    TutorialData.PhaseData LoadPhase(TutorialFileData tutorialFileData, Dictionary<string, System.Object> jsonPhase)
    {
        TutorialData.PhaseData phase = new TutorialData.PhaseData();
        phase.steps = new List<TutorialData.StepData>();
        foreach (KeyValuePair<string, System.Object> pair in jsonPhase)
        {
            TutorialData.StepData step = null;
            string stepType = pair.Key;
            switch (stepType)
            {
                case "track": step = LoadTrackData(pair.Value);  break;
                case "popup": step = LoadPopupData(tutorialFileData, pair.Value);  break;
                case "waitClick": step = LoadWaitClickData(pair.Value); break;
                case "time": step = LoadTimeData(pair.Value); break;
                case "disable":
                // disable and enable share one loader; the key is passed through as stepType so
                // later code can tell them apart.
                case "enable": step = LoadEnableData(pair.Key,pair.Value);break;
                case "highlight": step = LoadHighlightData(pair.Value);break;
                case "endStep": step = LoadEndStepData(pair.Value); break;
                case "circle": step = LoadCircleData(pair.Value); break;
                case "booster": step = LoadBoosterData(pair.Value); break;
                // The JSON key is spelled showBlckScreen, but the loader stores stepType as
                // showBlackScreen, so code reading stepType must use the latter spelling.
                case "showBlckScreen": step = LoadShowBlackScreenData(pair.Value); break;
                case "show": step = LoadShowData(pair.Value); break;
                case "switchLayer": step = LoadSwitchLayerData(pair.Value); break;
                case "hide": step = LoadHideData(pair.Value); break;
                case "waiter": step = LoadWaiterData(pair.Value); break;
                case "factoryPopup": step = LoadFactoryPopupData(pair.Value); break;
            }
            if (step != null) { phase.steps.Add(step); }
            else { DebugExt.LogWarning("Unknown step type : <" + stepType + ">"); }
        }
        return phase;
    }

    /// <summary>
    /// Like most loaders below, casts the value straight to a dictionary, so a step whose value is
    /// not a JSON object throws InvalidCastException instead of being skipped.
    /// </summary>
    TutorialData.StepData LoadFactoryPopupData(object p)
    {
        Dictionary<string, System.Object> jsonData = (Dictionary<string, System.Object>)p;
        TutorialData.FactoryPopup data = new TutorialData.FactoryPopup();
        data.stepType = "factoryPopup";
        SetTypeAndName(jsonData, data);
        return data;
    }

    TutorialData.StepData LoadWaiterData(object p)
    {
        Dictionary<string, System.Object> jsonData = (Dictionary<string, System.Object>)p;
        return new TutorialData.WaiterData() { stepType = "waiter", duration = JsonUtil.GetInt(jsonData, "duration") };
    }

    TutorialData.StepData LoadHideData(object p)
    {
        Dictionary<string, System.Object> jsonData = (Dictionary<string, System.Object>)p;
        TutorialData.HideData data = new TutorialData.HideData();
        data.stepType = "hide";
        SetTypeAndName(jsonData, data);
        return data;
    }

    TutorialData.StepData LoadSwitchLayerData(object p)
    {
        Dictionary<string, System.Object> jsonData = (Dictionary<string, System.Object>)p;
        TutorialData.SwitchLayerData data = new TutorialData.SwitchLayerData();
        data.stepType = "switchLayer";
        SetTypeAndName(jsonData, data);
        return data;
    }

    TutorialData.StepData LoadShowData(object p)
    {
        Dictionary<string, System.Object> jsonData = (Dictionary<string, System.Object>)p;
        TutorialData.ShowData data = new TutorialData.ShowData();
        data.stepType = "show";
        SetTypeAndName(jsonData, data);
        return data;
    }

    TutorialData.StepData LoadShowBlackScreenData( object p )
    {
        Dictionary<string, System.Object> jsonData = (Dictionary<string, System.Object>)p;
        return new TutorialData.ShowBlackScreenData() { stepType = "showBlackScreen", show = JsonUtil.GetBool(jsonData, "show") };
    }

    TutorialData.StepData LoadBoosterData( object p )
    {
        Dictionary<string, System.Object> jsonData = (Dictionary<string, System.Object>)p;
        // A booster step reads its own type, name and duration directly rather than through
        // SetTypeAndName.
        return new TutorialData.BoosterData()
        {
            stepType = "booster",
            type = JsonUtil.GetString(jsonData, "type"),
            duration = JsonUtil.GetInt(jsonData, "duration"),
            name = JsonUtil.GetString(jsonData,"name")
        };
    }

    TutorialData.StepData LoadCircleData( object p )
    {
        Dictionary<string, System.Object> jsonData = (Dictionary<string, System.Object>)p;
        TutorialData.CircleData data = new TutorialData.CircleData();
        data.stepType = "circle";
        SetTypeAndName(jsonData, data);
        // Besides type and name, a circle step carries an offset built from offsetX and offsetY.
        data.offset = JsonUtil.GetVector2(jsonData, "offsetX", "offsetY");
        return data;
    }

    TutorialData.StepData LoadEndStepData( object p )
    {
        Dictionary<string, System.Object> jsonData = (Dictionary<string, System.Object>)p;
        return new TutorialData.EndStepData()
        {
            stepType = "endStep",
            type=JsonUtil.GetString(jsonData, "type")
        };
    }

    /// <summary>
    /// highlight accepts one object or an array of objects; either way the result is a list, so
    /// consumers iterate HighlightData.list. The exact-type check relies on the JSON parser
    /// producing List&lt;object&gt; for arrays.
    /// </summary>
    TutorialData.StepData LoadHighlightData( object value )
    {
        TutorialData.HighlightData data = new TutorialData.HighlightData();
        data.stepType = "highlight";
        data.list = new List<TutorialData.HighlightObjectData>();
        if( value.GetType().Equals( typeof( List<object> ) ) )
        {
            List<object> jsonList = (List<object>)value;
            for( int i=0; i<jsonList.Count; i++ )
            {
                data.list.Add( LoadHighlightObjectData( (Dictionary<string, object>)jsonList[i] ) );
            }
        }
        else
        {
            data.list.Add( LoadHighlightObjectData( (Dictionary<string, object>)value ) );
        }
        return data;
    }

    TutorialData.HighlightObjectData LoadHighlightObjectData( Dictionary<string, System.Object> jsonData )
    {
        TutorialData.HighlightObjectData data = new TutorialData.HighlightObjectData();
        SetTypeAndName( jsonData, data );
        // Here show is read with JsonUtil.GetBool, unlike enable/disable entries, which read it as
        // text and default it to true.
        data.show = JsonUtil.GetBool(jsonData, "show");
        return data;
    }


    TutorialData.StepData LoadEnableData( string stepType, object value )
    {
        TutorialData.EnableData data = new TutorialData.EnableData();
        data.stepType = stepType;
        data.list = new List<TutorialData.TypeNameData>();
        // Same single-or-array handling as highlight, yielding one TypeNameData per JSON object.
        if( value.GetType().Equals( typeof( List<object> ) ) )
        {
            List<object> jsonList = (List<object>)value;
            for( int i=0; i<jsonList.Count; i++ )
            {
                data.list.Add( LoadTypeNameData( (Dictionary<string, object>)jsonList[i] ) );
            }
        }
        else
        {
            Dictionary<string, object> jsonData = (Dictionary<string, object>)value;
            data.list.Add( LoadTypeNameData( jsonData ) );
        }
        return data;
    }

    TutorialData.TypeNameData LoadTypeNameData( Dictionary<string, System.Object> jsonData )
    {
        TutorialData.TypeNameData data = new TutorialData.TypeNameData();
        SetTypeAndName(jsonData, data);
        // show is compared as the text "true", and a missing key counts as true: {"show":"false"}
        // gives show = false, while an entry without show gets show = true.
        if( jsonData.ContainsKey("show") ) { data.show = ( JsonUtil.GetString(jsonData, "show") == "true" ); }
        else { data.show = true; }
        return data;
    }

    /// <summary>
    /// Reads type and name from the keys of the same names for any ITypedNamed step; callers set
    /// their extra fields afterwards.
    /// </summary>
    static void SetTypeAndName( Dictionary<string, System.Object> jsonData, TutorialData.ITypedNamed data )
    {
        data.type = JsonUtil.GetString(jsonData, "type");
        data.name=JsonUtil.GetString(jsonData,"name");
    }

    TutorialData.StepData LoadTimeData( object p )
    {
        Dictionary<string, System.Object> jsonData = (Dictionary<string, System.Object>)p;
        // Besides stepType, a time step carries only the pause flag.
        return new TutorialData.TimeData() { stepType = "time", pause = JsonUtil.GetBool(jsonData, "pause") };
    }

    TutorialData.StepData LoadWaitClickData( object jsonData )
    {
        Dictionary<string, System.Object> d = (Dictionary<string, System.Object>)jsonData;
        return new TutorialData.WaitClickData()
        {
            stepType = "waitClick",
            type = JsonUtil.GetString(d,"type"),
            name=JsonUtil.GetString(d,"name")
        };
    }

    TutorialData.StepData LoadPopupData( TutorialFileData tutorialFileData, object jsonData )
    {
        Dictionary<string, System.Object> d = (Dictionary<string, System.Object>)jsonData;
        // A popup's position comes from x and y, its size from width and height, and btn sets
        // showButton; preset is kept as a name string, not resolved to a preset entry here.
        return new TutorialData.PopupData()
        {
            stepType="popup",
            idText = JsonUtil.GetString(d,"idText"),
            position = JsonUtil.GetVector2(d,"x","y"),
            showButton = JsonUtil.GetBool(d,"btn"),
            size = JsonUtil.GetVector2(d,"width","height"),
            preset = JsonUtil.GetString(d,"preset")
        };
    }

    TutorialData.StepData LoadTrackData( object jsonData )
    {
        Dictionary<string, System.Object> d = (Dictionary<string, System.Object>)jsonData;
        // All three track fields, including fValue, are kept as the strings read from the JSON.
        return new TutorialData.TrackData()
        {
            stepType="track",
            type = JsonUtil.GetString(d,"type"),
            value = JsonUtil.GetString(d,"value"),
            fValue = JsonUtil.GetString(d,"fValue")
        };
    }
}
