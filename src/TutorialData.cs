/*
 * Describes one tutorial as data: an id, a level, a type, a condition, and phases whose steps are
 * nested StepData subclasses. It holds no logic beyond property accessors.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

[Serializable]
public class TutorialData
{
    public class StepData
    {
        public string stepType;
    }
    
    public class TypeNameData : ITypedNamed
    {
        public string mType;
        public string mName;
        public bool show;

        public string type
        {
            get
            {
                return mType;
            }

            set
            {
                mType = value;
            }
        }

        public string name
        {
            get
            {
                return mName;
            }

            set
            {
                mName = value;
            }
        }
    }

    /// <summary>
    /// Base for steps that target something by type and name through ITypedNamed.
    /// </summary>
    public class TypeNameStepData : StepData, ITypedNamed
    {
        public string mType;
        public string mName;

        public string type
        {
            get
            {
                return mType;
            }

            set
            {
                mType = value;
            }
        }

        public string name
        {
            get
            {
                return mName;
            }

            set
            {
                mName = value;
            }
        }
    }

    /// <summary>
    /// Its own type field hides the inherited type property. Code typed as TrackData reads this
    /// field, while code going through ITypedNamed or TypeNameStepData reads mType.
    /// </summary>
    public class TrackData : TypeNameStepData
    {
        public string type;
        public string value;
        public string fValue;
    }

    public class PopupData : StepData
    {
        public Vector2 position;
        public string idText;
        public bool showButton;
        public Vector2 size;
        public string preset;
    }
    /// <summary>
    /// Unlike the TypeName classes, type and name here are plain fields and do not implement
    /// ITypedNamed.
    /// </summary>
    public class WaitClickData : StepData
    {
        public string type;
        public string name;
    }

    public class TimeData : StepData
    {
        public bool pause;
    }

    public class EnableData : StepData
    {
        public List<TypeNameData> list;
        
    }

    public class HighlightObjectData : TypeNameData
    {
        /// <summary>
        /// This show field hides TypeNameData.show, so the default true applies only when accessed
        /// as HighlightObjectData. Through TypeNameData, the separate inherited field is read, and
        /// it defaults to false.
        /// </summary>
        public bool show = true;
    }
    public class HighlightData : StepData
    {
        public List<HighlightObjectData> list;
    }

    public class EndStepData : StepData
    {
        public string type;
    }

    public class CircleData : TypeNameStepData
    {
        public Vector2 offset;
    }

    public class BoosterData : StepData
    {
        public string type;
        public int duration;
        public string name;
    }

    public class ShowBlackScreenData : StepData
    {
        public bool show;
    }

    public class ShowData : TypeNameStepData
    {
    }

    public class SwitchLayerData : TypeNameStepData
    {
    }

    public class HideData : TypeNameStepData
    {
    }

    public class WaiterData : StepData
    {
        public int duration;
    }

    public class FactoryPopup : TypeNameStepData
    {
    }

    public interface ITypedNamed
    {
        string type { get; set; }
        string name { get; set; }
    }

    public string id;
    public string levelId;
    public string type;
    public List<PhaseData> phases;
    public GameCondition condition;

    public class PhaseData
    {
        /// <summary>
        /// Steps are held as the base StepData, so a consumer must cast each one to its concrete
        /// subclass to read its fields.
        /// </summary>
        public List<StepData> steps;
    }

}
