using System;
using System.Collections.Generic;
using System.Xml.Serialization;

namespace EEGReportControl.Services
{
	/// <summary>
	/// This a wrapper class for storing a generic parameter that 
	/// can be passed into the editor control. Includes name and value. If value is
	/// of object type, it can represent anything based on what it's instantiated with.
	/// m_Value is serialized into a string when it's saved in XML.
	/// </summary>
	public class EditorParam
	{
		// reference to main editor control
		protected EditorImpl m_Editor;
		// parameter name
		protected string m_Name;
		// parameter value
		protected object m_Value;

		public string Name
		{
			get { return m_Name; }
			set { m_Name = value; }
		}

		// value of parameter (object type, can represent anything)
		public object Value
		{
			get
			{
				return m_Value;
			}
			set
			{
				m_Value = value;
			}
		}
		[XmlIgnore]
		public EditorImpl Editor
		{
			get { return m_Editor; }
		}

		public EditorParam(EditorImpl editor, string name, object val)
		{
			m_Editor = editor;
			m_Name = name;
			m_Value = val;
		}


		// copy constructor
		public EditorParam(EditorParam p)
		{
			m_Editor = p.m_Editor;
			m_Name = p.m_Name;
			// Only the reference is copied, so a reference-type value is shared with the source
			// and changes made through it show in both.
			m_Value = p.m_Value; // this should only be a local copy of the editorParam. If it's a reference var it will be changed
		}

		/// <summary>
		/// This is the virtual equlivalent to the copy constructor, allows derived class to create a copy
		/// of itself in editorParam objects.
		/// </summary>
		/// <returns> EditorParam that is an exact copy of the existing object</returns>
		public virtual EditorParam CreateEditorParam()
		{
			return new EditorParam(this);
		}

		/// <summary>
		/// Compares this editorParam with another one, and returns true if names and values are the same
		/// (the data types WILL have to be identical in the first place for this to work)
		/// </summary>
		/// <param name="p">Other editorParam to compare with</param>
		/// <returns>True or False if the data is the same (True = same, False = different)</returns>
		public virtual bool Compare(EditorParam p)
		{
			if (m_Name != p.m_Name)
				return false;

			// Values are compared by their string form, so values of different types with the same
			// text count as equal, and a null value matches an empty string.
			if (Convert.ToString(m_Value) != Convert.ToString(p.m_Value))
				return false;

			return true;
		}

		/// <summary>
		/// Virtual function to copy the contents of this editor param to an editor param object. 
		/// </summary>
		/// <param name="p">EditorParam to transfer contents to</param>
		public virtual void CopyTo(EditorParam p)
		{
			p.m_Editor = m_Editor;
			p.m_Name = m_Name;
			p.m_Value = m_Value;
		}

		/// <summary>
		/// Very helpful function that transfers the value in this instance of
		/// editorParam to another instance of editorParam (i.e. deletes the old value and writes the
		/// new one)
		/// </summary>
		/// <param name="p">Where to transfer the values to (REFERENCE VARIABLE MUST EXIST)</param>
		public void ReplaceValue(EditorParam p)
		{
			p.m_Value = m_Value;
		}

		public override string ToString()
		{
			// Throws when the value is null, which is the state after ResetParamsToEmpty.
			return m_Value.ToString();
		}
	}

	public class EditorParamArray : System.Collections.ArrayList
	{
		EditorImpl m_Editor;
		[XmlIgnore]
		public EditorImpl Editor
		{
			get { return m_Editor; }
			set { m_Editor = value; }			
		}

		public EditorParamArray(EditorImpl editor)
		{
			m_Editor = editor;
		}

		// copy constructor (copies into a new editorParamArray that doesn't have the reference)
		public EditorParamArray(EditorParamArray epArray)
		{
			m_Editor = epArray.Editor;
			// Each parameter is copied through its virtual CreateEditorParam, so derived types
			// stay the same; the values inside are still shared by reference.
			foreach (EditorParam ep in epArray)
				this.Add(ep.CreateEditorParam());

		}

		public EditorParam GetParamByIndex(int index)
		{
			return (EditorParam)this[index];
		}

		public EditorParam GetParam(string name)
		{
			foreach (EditorParam e in this)
			{
				if (e.Name == name)
					return e;
			}
			return null;
		}

		public void SetParam(string name, object val)
		{
			foreach (EditorParam e in this)
			{
				if (e.Name == name)
				{
					e.Value = val;
					return;
				}

			}

			// A name that is not found is appended at the end, so arrays compared or copied by
			// position with this one may fall out of step.
			this.Add(new EditorParam(m_Editor, name, val));

		}

		public bool IsEmpty()
		{
			if (this.Count == 0)
				return true;

			return false;
		}

		/// <summary>
		/// Virtual function added for RTF editor
		/// In this case UseAsTemplate for fontfamily changes the default font to what's being used in the 
		/// current textbox, so that when you flip to the next textbox as the default the font will be what
		/// the last one was.
		/// </summary>
		public virtual void UseAsTemplate() { }

		/// <summary>
		/// This function looks at two editor params and determines whether the two are the
		/// same.
		/// </summary>
		/// <param name="epArray">The parameters to compare to</param>
		/// <returns>True or false if the arrays are the same</returns>
		public virtual bool Compare(EditorParamArray epArray)
		{
			for (int i = 0; i < this.Count; i++)
			{
				// Walks only this array's length and indexes epArray by position, so both arrays
				// must hold at least as many parameters, in the same order; a shorter epArray
				// throws.
				if (!((EditorParam)this[i]).Compare((EditorParam)epArray[i]))
					return false;
			}

			return true;
		}

		/// <summary>
		/// Copies the contents of each parameter into the parameter at the same position in epArray
		/// </summary>
		/// <param name="epArray">the parameters to copy to</param>
		public virtual void CopyTo(EditorParamArray epArray)
		{
			// Copies by position rather than by name, so epArray needs at least as many entries,
			// in the same order as this array.
			for (int i = 0; i < this.Count; i++)
			{
				((EditorParam)this[i]).CopyTo((EditorParam)epArray[i]);
			}
		}

		public void ResetParamsToEmpty()
		{
			foreach (EditorParam e in this)
				e.Value = null;
		}

		public void ReplaceValuesWith(EditorParamArray epArray)
		{
			for (int i = 0; i < this.Count; i++)
			{
				// Copies only the value and keeps this parameter's name and editor, matching by
				// position.
				GetParamByIndex(i).Value = epArray.GetParamByIndex(i).Value;
			}
		}

		public void ReplaceEmptyValuesWith(EditorParamArray epArray)
		{
			for (int i = 0; i < this.Count; i++)
			{
				// Treats a null value or one whose text is empty as unset, and fills it from the
				// parameter at the same position in epArray.
				if (GetParamByIndex(i).Value == null || GetParamByIndex(i).Value.ToString() == "")
					GetParamByIndex(i).Value = epArray.GetParamByIndex(i).Value;

			}
		}
	}

	public class EditorParamArrayStack : System.Collections.ArrayList
	{
		// index of current position in stack
		private int m_Index;
		private EditorImpl m_Editor;

		public int Index
		{
			get { return m_Index; }
		}

		public EditorParamArray Current
		{
			get
			{
				// The index is -1 only before the first Add or after RemoveAll, and then Current
				// is null.
				if (m_Index >= 0)
					return (EditorParamArray)this[m_Index];
				return null;
			}
		}

		public EditorImpl Editor
		{
			set
			{
				m_Editor = value;
			}
		}

		/// <summary>
		/// Constructor
		/// </summary>
		/// <param name="editor"></param>
		public EditorParamArrayStack(EditorImpl editor)
		{
			m_Editor = editor;
			m_Index = -1;

		}

		/// <summary>
		/// Adds an epArray item to the list, increments the index
		/// so that the current position is correct
		/// </summary>
		/// <param name="epArray"></param>
		public void Add(EditorParamArray epArray)
		{
			base.Add(epArray);
			// Moves the index to the new last entry, which holds only if the index was already at
			// the end before the add.
			m_Index++;
		}

		/// <summary>
		/// Moves to next item in list. If currently pointing at last
		/// item in list, new item is added to end (using copy constructor
		/// to copy last item).
		/// </summary>
		public void Next()
		{
			if (m_Index < this.Count - 1)
			{
				m_Index++;
				return;
			}
			else
			{
				// At the top of the stack, Next copies the current set and the Add override moves
				// the index onto the copy; below the top it only moves forward, and the later
				// entries are reused instead of being discarded.
				this.Add(new EditorParamArray((EditorParamArray)this[m_Index]));
			}
			return;
		}

		/// <summary>
		/// Moves to previous item in list.
		/// Returns false if currently at first item in list, and true otherwise.
		/// </summary>
		/// <returns>Returns true if it points to another list after prev, false otherwise</returns>
		public bool Prev()
		{
			// Index 0 is the first state and cannot be undone, and -1 means the list is empty;
			// both return false and leave the index where it is.
			if (m_Index <= 0)
				return false;

			// if used correctly (i.e. added every time the state changes), this
			// doesn't need to do any event handling, since it should only be moving
			// from one state to the next previous one, and none of the events need to be handled.
			m_Index--;

			return true;
		}
		// clears list
		public void RemoveAll()
		{
			this.Clear();
			m_Index = -1;
		}

		// removes everything from stack except current position
		public void RemoveAllButCurrent()
		{
			// The current entry's contents are copied into the first slot and the index reset, but
			// the later entries stay in the list, so a following Next steps onto an old entry
			// instead of appending a copy.
			this.Current.CopyTo((EditorParamArray)this[0]);
			m_Index = 0;
		}
	}

	public class EditorParamsSet
	{
		// reference to main editor control
		EditorImpl m_Editor;

		// the default set of parameters used by the editor
		protected EditorParamArray m_DefaultParamArray;

		// the archived (saved) set of parameters used by the editor. This is only here
		// for the purpose of keeping track of the parameters for the analyzer editor delegate
		// so it can find what to save to the database
		protected EditorParamArray m_ArchivedParamArray;

		// contains the parameters that are going to be generated. Grabbed from the current
		// paramarray that's grabbed from the paramstack
		protected EditorParamArray m_GenerateParamArray;

		/// <summary>
		/// the stack of parameter sets used by the editor. This is public access
		/// to deal with maxEdits
		/// This powerful structure is accessed by Editor's AddParamArray() which takes a an 
		/// epArray as an argument, compares it to the parameter set on top of the stack, adds a new 
		/// parameter set if they are different. Uses EditorParamArray::Compare() which in turn uses
		/// EditorParam::Compare() to do its thing. Very handy system.
		/// </summary>
		protected EditorParamArrayStack m_ParamArrayStack;


		// accesses current stack. This is what's used by the Editors to
		// get the current parameters. This is UNSAFE if accessing live...
		// no checking for an empty stack
		public EditorParamArrayStack ParamArrayStack
		{
			get { return m_ParamArrayStack; }
		}

		public EditorParamArray ParamArray
		{
			get { return m_ParamArrayStack.Current; }
		}

		public EditorParamArray ArchivedParamArray
		{
			get { return m_ArchivedParamArray; }
		}

		public EditorParamArray DefaultParamArray
		{
			get { return m_DefaultParamArray; }
		}

		public EditorParamArray GenerateParamArray
		{
			get { return m_GenerateParamArray; }
		}

		public EditorParamsSet(EditorImpl editor)
		{
			m_Editor = editor;
		}

		public EditorParamsSet(EditorImpl editor, params EditorParam[] defaultParams)
		{
			m_Editor = editor;
			InitializeParamsSet(defaultParams);
		}

		/// <summary>
		/// Each new instance of a derived class has ResetParamsSet called via editorImpl's constructor
		/// to re-assign its values.
		/// </summary>
		/// <param name="defaultParams"></param>
		public void InitializeParamsSet(EditorParam[] defaultParams)
		{
			//init the paramarrays
			m_DefaultParamArray = new EditorParamArray(m_Editor);
			// The default parameter objects are added by reference, unlike the stack and archive
			// arrays, which hold copies.
			m_DefaultParamArray.AddRange(defaultParams);

			// init paramarray stack
			m_ParamArrayStack = new EditorParamArrayStack(m_Editor);

			// reset the params to empty - it performs all the other functions of this, and turns it into a generic
			// reset function that can be called to re-initialize everything without deleting the class(i.e. if clicking new)
			ResetParamsSet();
		}


		public void ResetParamsSet()
		{
			//clears the current stack
			m_ParamArrayStack.RemoveAll();

			//creates a copy of a blank EditorParamArray and adds it to the stack (to see what's going on in the current row's stack)
			m_ParamArrayStack.Add(new EditorParamArray(m_DefaultParamArray));

			//now resets all of the params to empty
			m_ParamArrayStack.Current.ResetParamsToEmpty();

			//same as above for archived
			m_ArchivedParamArray = new EditorParamArray(m_DefaultParamArray);
			// The archive begins with the same names as the current set but all values null, so
			// DifferentFromArchived compares like with like.
			m_ArchivedParamArray.ResetParamsToEmpty();

			//generateparamarray
			m_GenerateParamArray = new EditorParamArray(m_Editor);
		}

		public void ResetParamsToDefaults()
		{
			// replaces the current paramarray with the defaults
			ParamArray.ReplaceValuesWith(m_DefaultParamArray);
		}

		public void ResetParamsToEmpty()
		{
			// name is self explanatory
			ParamArray.ResetParamsToEmpty();
		}

		public void ResetEmptyParamsToDefault()
		{
			// replaces only empty values (i.e. if no value exists in the constructor
			ParamArray.ReplaceEmptyValuesWith(m_DefaultParamArray);
		}

		public EditorParamArray CloneParams()
		{
			// clones the current paramarray
			return new EditorParamArray(ParamArray);
		}

		/// <summary>
		/// Transfers the paramarray into the current ParamArray's contents if its different (comparison using the above compare function) 
		/// </summary>
		/// <param name="epArray"></param>
		/// <returns></returns>
		public virtual bool AddParamArrayIfDifferent(EditorParamArray epArray)
		{
			// if identical, return false
			if (m_ParamArrayStack.Current.Compare(epArray))
				return false;

			// otherwise move to the next on the stack (makes undo possible)
			m_ParamArrayStack.Next();

			// and transfer the param array to the current paramarray
			epArray.CopyTo(m_ParamArrayStack.Current);

			return true;
		}

		/// <summary>
		/// Moves back to the previous paramarray on the stack
		/// </summary>
		/// <returns>False if already at the first paramarray, true otherwise</returns>
		public bool Undo()
		{
			// Only moves the index back; the later entries stay and are reused by the next change.
			return m_ParamArrayStack.Prev();
		}

		/// <summary>
		/// The analyzer array only uses this to determine whether or not the current paramarray is the same at the last one
		/// </summary>
		/// <returns></returns>
		public bool DifferentFromArchived()
		{
			// if archived and paramarray are same (returns true if they are the same, therefore returning !true is the proper response
			// since we're asking if it's different from last
			return !ArchivedParamArray.Compare(ParamArray);
		}

		/// <summary>
		/// Saves the current analyzer paramarray to the archive analzyer array
		/// </summary>
		public void SaveToArchived()
		{
			// saves the current paramarray as the archived
			ParamArray.CopyTo(ArchivedParamArray);
		}

		/// <summary>
		/// Saves the current params over the generate param array (the one the editor actually uses to generate)
		/// </summary>
		public void SaveToGenerate()
		{
			foreach (EditorParam e in GenerateParamArray)
			{
				// Looked up by name, so the current set must hold every name in the generate
				// array, or GetParam returns null and this throws.
				ParamArray.GetParam(e.Name).CopyTo(e);
			}
		}

		/// <summary>
		/// Returns whether or not the the GenerateParamArray is the same as the current paramarray
		/// </summary>
		/// <returns></returns>
		public bool DifferentFromGenerate()
		{
			// sees if the generation paramarray is the same as the current
			foreach (EditorParam e in GenerateParamArray)
			{
				// A missing name in the current set gives null and throws here instead of counting
				// as a difference.
				if (!ParamArray.GetParam(e.Name).Compare(e))
					return true;
			}
			return false;
		}
	}

	/// <summary>
	/// This class stores a history of changes to a single type of param (e.g. all the changes to starttime)
	/// It stores the one(s) that are currently being used in param control, and not the ones that are being kept for undo
	/// For instance in EEGDisplay there will only be three instances of EditorParamHistory (one for starttime, one for window, and one
	/// for presentation), but there could be hundreds of EditorParam's in each one of these.
	/// </summary>
	public class EditorParamHistory : System.Collections.ArrayList
	{
		// index of current position in stack
		private int m_Index;

		public int Index
		{
			get { return m_Index; }
		}

		public EditorParam Current
		{
			get
			{
				if (m_Index >= 0)
					return (EditorParam)this[m_Index];

				return null;
			}
		}

		public EditorParam Original
		{
			get
			{
				// Slot 0 is the first value added; it counts as the original only while the
				// history is not empty.
				if (m_Index >= 0)
					return (EditorParam)this[0];

				return null;
			}
		}

		/// <summary>
		/// Constructor
		/// </summary>
		public EditorParamHistory()
		{
			m_Index = -1;
		}

		/// <summary>
		/// Adds an editorParam item to the list, and increments the index
		/// so that the current position is correct
		/// </summary>
		/// <param name="ep">EditorParam to add</param>
		public void AddEditorParam(EditorParam ep)
		{
			this.Add(ep);
			m_Index++;
		}

		/// <summary>
		/// Moves to next item in list. If currently pointing at last
		/// item in list, new item is added to end (using copy constructor
		/// to copy last item).
		/// </summary>
		public void Next()
		{
			if (m_Index < this.Count - 1)
			{
				m_Index++;
				return;
			}
			else
			{
				EditorParam nep = (EditorParam)this[m_Index];
				// The CreateEditorParam override gives the copy the same derived type as the entry
				// it copies.
				AddEditorParam(nep.CreateEditorParam());
			}
		}

		/// <summary>
		/// Moves to previous item in list.
		/// Returns false if currently at first item in list, and true otherwise.
		/// </summary>
		public bool Prev()
		{
			if (m_Index <= 0)
				return false;

			// if used correctly (i.e. added every time the state changes), this
			// doesn't need to do any event handling, since it should only be moving
			// from one state to the next previous one, and none of the events need to be handled.
			m_Index--;

			return true;
		}

		public void RemoveAll()
		{
			this.Clear();
			m_Index = -1;
		}

		public void RemoveAllButCurrent()
		{
			// Same as the stack version: the current contents go into slot 0 and the index resets,
			// while later entries stay in the list and are reused by Next.
			this.Current.CopyTo((EditorParam)this[0]);
			m_Index = 0;
		}


	}

	public class EditorParamHistoryArray : System.Collections.ArrayList
	{
		public EditorParamHistoryArray()
		{
		}

		/// <summary>
		/// Returns the paramhistory element with that name
		/// </summary>
		/// <param name="name"></param>
		/// <returns></returns>
		public EditorParamHistory GetParamHistory(string name)
		{
			for (int i = 0; i < this.Count; i++)
			{
				// Looks at the name of each history's current entry, so a history that is empty
				// throws here instead of being skipped.
				if (((EditorParamHistory)this[i]).Current.Name == name)
					return (EditorParamHistory)this[i];
			}
			return null;
		}

		/// <summary>
		/// Returns true or false if editorparamhistoryarray is actually empty
		/// </summary>
		/// <returns></returns>
		public bool IsEmpty()
		{
			if (this.Count == 0)
				return true;

			return false;
		}
	}

	public class EditorParamsStack : System.Collections.ArrayList
	{
		// index of current position in stack
		private int m_Index;
		// used for the params Copy constructor
		private EditorImpl m_Editor;

		public int Index
		{
			get { return m_Index; }
		}

		/// <summary>
		/// Returns pointer to EditorParams at current position in stack.
		/// 
		/// </summary>
		public EditorParams Params
		{
			get
			{
				if (m_Index >= 0)
					return (EditorParams)this[m_Index];
				else
					return null;
			}
		}

		public EditorImpl Editor
		{
			set
			{
				m_Editor = value;
			}
		}

		/// <summary>
		/// Constructor
		/// </summary>
		/// <param name="editor"></param>
		public EditorParamsStack(EditorImpl editor)
		{
			m_Editor = editor;
			m_Index = -1;
		}

		/// <summary>
		/// Adds a params item to the list, and increments the index
		/// so that the current position is correct
		/// </summary>
		/// <param name="p"></param>
		public void Add(EditorParams p)
		{
			base.Add(p);
			m_Index++;
		}

		/// <summary>
		/// Moves to next item in list. If currently pointing at last
		/// item in list, a new item is created by the editor and added to the end.
		/// </summary>
		public void Next()
		{
			if (m_Index < this.Count - 1)
			{
				m_Index++;
				return;
			}
			else
			{
				// Unlike the other stacks, the new entry comes from the editor and does not copy
				// the current one.
				EditorParams np = m_Editor.CreateEditorParams();
				Add(np);
			}
		}

		/// <summary>
		/// Moves to previous item in list.
		/// Returns false if currently at first item in list, and true otherwise.
		/// </summary>
		public bool Prev()
		{
			if (m_Index <= 0)
				return false;

			// if used correctly (i.e. added every time the state changes), this
			// doesn't need to do any event handling, since it should only be moving
			// from one state to the next previous one, and none of the events need to be handled.
			m_Index--;

			return true;
		}

		/// <summary>
		/// clears list
		/// </summary>
		public void RemoveAll()
		{
			this.Clear();
			m_Index = -1;
		}
	}
}
