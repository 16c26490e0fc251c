/*
 * Abstract base for one titled block of option rows. Awake loads the group parts prefab and sets
 * its title, then subclasses add toggle or slider rows through the Add methods. Each row is
 * stacked below the last, and the parts' height grows to fit. The changed flag and the onChange
 * setter cover only the rows added so far.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;
using TalsaRa;

namespace Home.Option
{
	public abstract class OptionContentGroup : MonoBehaviourExtend
	{
		//コンテンツリスト
		private List<OptionContentBase> _contents = new List<OptionContentBase>();

		//ベースパーツ
		private OptionContentGroupParts _parts;

		
		// 何かに変更があったかどうか
		public bool changed 
		{
			get 
			{
				// True if any row reports a change. With no rows, Exists returns false.
				return _contents.Exists(delegate(OptionContentBase content){
					return content.changed;
				});
			}
		}

		public UIWidget baseWidget 
		{
			get
			{
				if(_parts != null)
				{
					return _parts.baseWidget;
				}

				return null;
			}
		}

		public Action onChange 
		{ 
			set 
			{
				// This is a setter only, and it copies the action into the rows that exist now.
				// Rows added afterwards do not receive it.
				foreach(var content in _contents)
				{
					content.onChange = value;
				}
			}
		}

		void Awake()
		{
			_parts = Instantiate(Resources.Load<OptionContentGroupParts>("Prefabs/Option/OptionContentGroupParts"));

			AddChildWithLocalTransform(_parts.gameObject);
			_parts.titleText = titleText;
		}

		virtual protected string titleText {
			get { return string.Empty; }
		}

		abstract public void OnCreate();
		abstract public void OnInitialize();
		abstract public void OnInitializeSetting();
		abstract public IEnumerator OnSave();

		protected OptionContentToggle AddContentOnOffToggle(string title, bool on, Action<int> onChange = null)
		{
			// On is index 0 and off is index 1, matching GetToggleIndex and IsToggleOn. isNumFont
			// is passed as true.
			return AddContentToggle(title, new List<string>{"option.button.on", "option.button.off"}, true, GetToggleIndex(on), onChange);
		}

		protected OptionContentToggle AddContentToggle(string title, IList<string> toggles, bool isNumFont, int defaultIndex = 0, Action<int> onChange = null)
		{
			var toggle = Instantiate(Resources.Load<OptionContentToggle>("Prefabs/Option/OptionContentToggle"));
			toggle.Initialize(title, toggles, isNumFont, defaultIndex, onChange);
			SetupContent(toggle);

			return toggle;
		}

		protected OptionContentSlider AddContentSlider(string title, float value, Action<float> onChange = null, Action onDragFinished = null)
		{
			var slider = Instantiate(Resources.Load<OptionContentSlider>("Prefabs/Option/OptionContentSlider"));
			slider.Initialize(title, value, onChange, onDragFinished);
			SetupContent(slider);

			return slider;
		}

		private void SetupContent(OptionContentBase content)
		{
			AddChildWithLocalTransform(content.gameObject);
			
			// Rows start 100 units down and step by 50: -100, -150, -200. The parts' height
			// becomes the last offset plus 60, for example 260 after the third row.
			var pos = 100 + 50 * _contents.Count;
			content.transform.localPosition = new Vector3(0, -1 * pos, 0);
			_parts.height = pos + 60;
			_contents.Add(content);
		}

		protected int GetToggleIndex(bool on)
		{
			int index;
			if(on)
			{
				index = 0;
			}
			else
			{
				index = 1;
			}
			return index;
		}

		protected void UpdateToggle(OptionContentToggle toggle, bool on, bool updateInitOnOff)
		{
			UpdateToggle(toggle, GetToggleIndex(on), updateInitOnOff);
		}

		protected void UpdateToggle(OptionContentToggle toggle, int index, bool updateInitOnOff)
		{
			toggle.index = index;
			if(updateInitOnOff)
			{
				toggle.UpdateInitIndex();
			}
		}

		protected bool IsToggleOn(OptionContentToggle toggle)
		{
			// Any index other than 0 counts as off, so on a three-way toggle only the first choice
			// reads as on.
			return toggle.index == 0;
		}

		public void SetLeftAnchorPoint(UIRect.AnchorPoint anchorPoint)
		{
			for(int i = 0; i < _contents.Count; i++)
			{
				_contents[i].GetComponent<UIWidget>().leftAnchor = anchorPoint;
			}
		}

		public void MoveRelativePosition(Vector3 relativePosition)
		{
			for(int i = 0; i < _contents.Count; i++)
			{
				// Shifts every row by the same offset, which keeps the 50-unit spacing between
				// rows.
				_contents[i].SetLocalPosition(_contents[i].localPosition + relativePosition);
			}
		}

		public void SetActiveBaseParts(bool isActive)
		{
			SetActiveGameObjectByComponent(_parts, isActive);
		}

	}
}
