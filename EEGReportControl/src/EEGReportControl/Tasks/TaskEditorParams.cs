/*
 * Keeps a task editor's parameters as two lists of named TaskParam objects, the defaults and the
 * current values, with the current list rebuilt from the defaults on reset. Values are found by
 * name with a linear search; copying, comparing and templating pair two sets by name, while
 * SetEmptyParamsToDefaults pairs them by position. EditorSleepParams fixes 21 boolean parameters,
 * all false by default, and exposes each as a typed property and as its TaskParam. Defaults must
 * be registered before the base CreateParams runs, because that call fills the current list from
 * them.
 */
using System;
using System.Collections.Generic;
using System.Collections;

using EEGReportControl.Services;
using System.Xml.Serialization;

namespace EEGReportControl.Tasks
{
    public class TaskEditorParams : EditorParams
    {
        /// <summary>
        /// Defaults in registration order; the current list is rebuilt from it, and
        /// SetEmptyParamsToDefaults indexes into it by position.
        /// </summary>
        protected ArrayList m_DefaultParams = new ArrayList();
        /// <summary>
        /// Casts Editor, so Editor must be a TaskEditorImpl and must already be set, which
        /// CreateParams does.
        /// </summary>
        public TaskEditorImpl TaskEditor { get => (TaskEditorImpl)Editor; }

        /// <summary>
        /// Appends without clearing, so registering the same array twice doubles every default.
        /// </summary>
        public void SetupDefaultParams(TaskParam[] taskParams)
        {
            foreach (TaskParam prm in taskParams)
                m_DefaultParams.Add(prm);
        }

        /// <summary>
        /// Walks the defaults in order and returns true when every current value is null or empty.
        /// A parameter named Amount settles the answer on its own: "none" or "" means empty,
        /// anything else not, and later parameters are not looked at. For EditorSleepParams after
        /// ResetParamsToEmpty every value is null, giving true; after a reset to defaults the first
        /// value is false, whose string "False" gives false.
        /// </summary>
        public bool IsEmptyRecord()
        {
            foreach (TaskParam prm in m_DefaultParams)
            {
                if (prm.Name == "Amount")
                {
                    string val_str = GetParam("Amount").Value?.ToString() ?? "";
                    if (val_str != "none" && val_str != "")
                        return false;
                    return true;
                }
                string tmp = GetParam(prm.Name).Value?.ToString() ?? "";
                if (tmp != "")
                    return false;
            }
            return true;
        }

        /// <summary>
        /// Clears the current list and refills it with a new TaskParam built from each default, in
        /// the same order, so position i again matches default i.
        /// </summary>
        public override void ResetParamsToDefaults()
        {
            m_ParamsStack.Clear();
            foreach (TaskParam prm in m_DefaultParams)
                m_ParamsStack.Add(new TaskParam(prm));
        }

        /// <summary>
        /// Pairs current and default parameters by position, not name, so the current list must
        /// keep the defaults' order and be no longer than it. Example: a null or "" value at index
        /// 3 takes default 3's value; a value of false is kept, since its string is "False".
        /// </summary>
        public virtual void SetEmptyParamsToDefaults()
        {
            int i = 0;
            foreach (TaskParam prm in m_ParamsStack)
            {
                if (prm.Value == null || prm.Value.ToString() == "")
                    prm.Value = ((TaskParam)m_DefaultParams[i]).Value;
                i++;
            }
        }

        /// <summary>
        /// Blanks each value but keeps the entries, so IsEmpty still returns false while
        /// IsEmptyRecord returns true.
        /// </summary>
        public virtual void ResetParamsToEmpty()
        {
            foreach (TaskParam prm in m_ParamsStack)
                prm.Value = null;
        }

        /// <summary>
        /// Pairs each parameter here with the same-named one in prms and lets TaskParam.CopyTo move
        /// the data; prms must hold every name present here, and parameters only in prms are left
        /// alone.
        /// </summary>
        public override void CopyTo(EditorParams prms)
        {
            TaskEditorParams taskPrms = (TaskEditorParams)prms;
            foreach (TaskParam sprm in m_ParamsStack)
                sprm.CopyTo(taskPrms.GetParam(sprm.Name));
        }

        /// <summary>
        /// Same name-based pairing as CopyTo, but each pair goes through TaskParam.ReplaceValue.
        /// </summary>
        protected void ReplaceValues(EditorParams prms)
        {
            TaskEditorParams taskPrms = (TaskEditorParams)prms;
            foreach (TaskParam sprm in m_ParamsStack)
                sprm.ReplaceValue(taskPrms.GetParam(sprm.Name));
        }

        /// <summary>
        /// True only when every parameter here matches its same-named counterpart by
        /// TaskParam.Compare; extra parameters in prms are not checked, and an empty list gives
        /// true. A prms of another type throws InvalidCastException at the cast.
        /// </summary>
        public override bool CompareParams(EditorParams prms)
        {
            TaskEditorParams taskPrms = (TaskEditorParams)prms;
            foreach (TaskParam sprm in m_ParamsStack)
                if (!sprm.Compare(taskPrms.GetParam(sprm.Name)))
                    return false;
            return true;
        }

        /// <summary>
        /// Pairs this set by name with the editor's CurrentParams through ReplaceValues, so Editor
        /// must be set first.
        /// </summary>
        public override void UseAsTemplate()
        {
            ReplaceValues(TaskEditor.CurrentParams);
        }

        /// <summary>
        /// Exact, case-sensitive name match; returns the first match, or null when the name is
        /// absent.
        /// </summary>
        internal TaskParam GetParam(string name)
        {
            foreach (TaskParam prm in m_ParamsStack)
                if (prm.Name == name)
                    return prm;
            return null;
        }
        /// <summary>
        /// Updates the first parameter with that name, or appends a new one at the end of the
        /// current list, where no default sits at its position.
        /// </summary>
        internal void SetParam(string name, object val)
        {
            foreach (TaskParam prm in m_ParamsStack)
                if (prm.Name == name)
                {
                    prm.Value = val;
                    return;
                }
            m_ParamsStack.Add(new TaskParam(name, val));
        }
    }

    /// <summary>
    /// Each bool property reads or writes the TaskParam named like the property. The getter unboxes
    /// Value, so Value must hold a bool; a null Value, as left by ResetParamsToEmpty, makes the
    /// getter throw.
    /// </summary>
    public class EditorSleepParams : TaskEditorParams
    {
        public EditorSleepParams() : base()
        {
        }
        public bool DrowsinessPresent
        {
            get { return (bool)GetParam("DrowsinessPresent").Value; }
            set { SetParam("DrowsinessPresent", value); }
        }
        public bool SleepPresent
        {
            get { return (bool)GetParam("SleepPresent").Value; }
            set { SetParam("SleepPresent", value); }
        }
        public bool CentralSlow
        {
            get { return (bool)GetParam("CentralSlow").Value; }
            set { SetParam("CentralSlow", value); }
        }
        public bool POSTs
        {
            get { return (bool)GetParam("POSTs").Value; }
            set { SetParam("POSTs", value); }
        }
        public bool VertexWaves
        {
            get { return (bool)GetParam("VertexWaves").Value; }
            set { SetParam("VertexWaves", value); }
        }
        public bool KComplexes
        {
            get { return (bool)GetParam("KComplexes").Value; }
            set { SetParam("KComplexes", value); }
        }
        public bool Spindles
        {
            get { return (bool)GetParam("Spindles").Value; }
            set { SetParam("Spindles", value); }
        }
        public bool SpindlesL
        {
            get { return (bool)GetParam("SpindlesL").Value; }
            set { SetParam("SpindlesL", value); }
        }
        public bool SpindlesR
        {
            get { return (bool)GetParam("SpindlesR").Value; }
            set { SetParam("SpindlesR", value); }
        }
        public bool SpindlesShifting
        {
            get { return (bool)GetParam("SpindlesShifting").Value; }
            set { SetParam("SpindlesShifting", value); }
        }
        public bool VertexWavesDecreasedL
        {
            get { return (bool)GetParam("VertexWavesDecreasedL").Value; }
            set { SetParam("VertexWavesDecreasedL", value); }
        }
        public bool VertexWavesDecreasedR
        {
            get { return (bool)GetParam("VertexWavesDecreasedR").Value; }
            set { SetParam("VertexWavesDecreasedR", value); }
        }
        public bool VertexWavesShifting
        {
            get { return (bool)GetParam("VertexWavesShifting").Value; }
            set { SetParam("VertexWavesShifting", value); }
        }
        public bool Hypnogogic
        {
            get { return (bool)GetParam("Hypnogogic").Value; }
            set { SetParam("Hypnogogic", value); }
        }
        public bool Hypnopompic
        {
            get { return (bool)GetParam("Hypnopompic").Value; }
            set { SetParam("Hypnopompic", value); }
        }
        public bool DeltaBrushes
        {
            get { return (bool)GetParam("DeltaBrushes").Value; }
            set { SetParam("DeltaBrushes", value); }
        }
        public bool AbnormalCycling
        {
            get { return (bool)GetParam("AbnormalCycling").Value; }
            set { SetParam("AbnormalCycling", value); }
        }
        public bool TraceAlternant
        {
            get { return (bool)GetParam("TraceAlternant").Value; }
            set { SetParam("TraceAlternant", value); }
        }
        public bool ActiveSleep
        {
            get { return (bool)GetParam("ActiveSleep").Value; }
            set { SetParam("ActiveSleep", value); }
        }
        public bool TraceDiscontinu
        {
            get { return (bool)GetParam("TraceDiscontinu").Value; }
            set { SetParam("TraceDiscontinu", value); }
        }
        public bool Dysmature
        {
            get { return (bool)GetParam("Dysmature").Value; }
            set { SetParam("Dysmature", value); }
        }

        /// <summary>
        /// XmlIgnore keeps these TaskParam accessors out of XML serialization, while the bool
        /// properties above remain in it.
        /// </summary>
        [XmlIgnore]
        public TaskParam DrowsinessPresentParam { get { return GetParam("DrowsinessPresent"); } }
        [XmlIgnore]
        public TaskParam SleepPresentParam { get { return GetParam("SleepPresent"); } }
        [XmlIgnore]
        public TaskParam CentralSlowParam { get { return GetParam("CentralSlow"); } }
        [XmlIgnore]
        public TaskParam POSTsParam { get { return GetParam("POSTs"); } }
        [XmlIgnore]
        public TaskParam VertexWavesParam { get { return GetParam("VertexWaves"); } }
        [XmlIgnore]
        public TaskParam KComplexesParam { get { return GetParam("KComplexes"); } }
        [XmlIgnore]
        public TaskParam SpindlesParam { get { return GetParam("Spindles"); } }
        [XmlIgnore]
        public TaskParam SpindlesLParam { get { return GetParam("SpindlesL"); } }
        [XmlIgnore]
        public TaskParam SpindlesRParam { get { return GetParam("SpindlesR"); } }
        [XmlIgnore]
        public TaskParam SpindlesShiftingParam { get { return GetParam("SpindlesShifting"); } }
        [XmlIgnore]
        public TaskParam VertexWavesDecreasedLParam { get { return GetParam("VertexWavesDecreasedL"); } }
        [XmlIgnore]
        public TaskParam VertexWavesDecreasedRParam { get { return GetParam("VertexWavesDecreasedR"); } }
        [XmlIgnore]
        public TaskParam VertexWavesShiftingParam { get { return GetParam("VertexWavesShifting"); } }
        [XmlIgnore]
        public TaskParam HypnogogicParam { get { return GetParam("Hypnogogic"); } }
        [XmlIgnore]
        public TaskParam HypnopompicParam { get { return GetParam("Hypnopompic"); } }
        [XmlIgnore]
        public TaskParam DeltaBrushesParam { get { return GetParam("DeltaBrushes"); } }
        [XmlIgnore]
        public TaskParam AbnormalCyclingParam { get { return GetParam("AbnormalCycling"); } }
        [XmlIgnore]
        public TaskParam TraceAlternantParam { get { return GetParam("TraceAlternant"); } }
        [XmlIgnore]
        public TaskParam ActiveSleepParam { get { return GetParam("ActiveSleep"); } }
        [XmlIgnore]
        public TaskParam TraceDiscontinuParam { get { return GetParam("TraceDiscontinu"); } }
        [XmlIgnore]
        public TaskParam DysmatureParam { get { return GetParam("Dysmature"); } }

        /// <summary>
        /// Registers the 21 defaults, all false, and only then calls the base CreateParams, whose
        /// ResetParamsToDefaults copies them into the current list; the other order would leave the
        /// current list empty. The names here must match the strings used by the properties above,
        /// and calling this twice on one instance registers every default twice.
        /// </summary>
        public override void CreateParams(EditorImpl editor)
        {
            TaskEditorImpl taskEditor = (TaskEditorImpl)editor;
            TaskParam[] taskParams = new TaskParam[] {
  	    new TaskParam(taskEditor,	"DrowsinessPresent", false),
	    new TaskParam(taskEditor,	"SleepPresent", false),
	    new TaskParam(taskEditor,	"CentralSlow", false),
	    new TaskParam(taskEditor,	"POSTs", false),
	    new TaskParam(taskEditor,	"VertexWaves", false),
	    new TaskParam(taskEditor,	"KComplexes", false),
	    new TaskParam(taskEditor,	"Spindles", false),
	    new TaskParam(taskEditor,	"SpindlesL", false),
	    new TaskParam(taskEditor,	"SpindlesR", false),
	    new TaskParam(taskEditor,	"SpindlesShifting", false),
            new TaskParam(taskEditor,	"VertexWavesDecreasedL", false),
	    new TaskParam(taskEditor,	"VertexWavesDecreasedR", false),
	    new TaskParam(taskEditor,	"VertexWavesShifting", false),
	    new TaskParam(taskEditor,	"Hypnogogic", false),
	    new TaskParam(taskEditor,	"Hypnopompic", false),
	    new TaskParam(taskEditor,	"DeltaBrushes", false),
	    new TaskParam(taskEditor,	"AbnormalCycling", false),
	    new TaskParam(taskEditor,	"TraceAlternant", false),
	    new TaskParam(taskEditor,	"ActiveSleep", false),
	    new TaskParam(taskEditor,	"TraceDiscontinu", false),
            new TaskParam(taskEditor,	"Dysmature", false)
            };
            SetupDefaultParams(taskParams);
            base.CreateParams(editor);
        }

    }
}
