/*
 * Gathers the dynamic, static and breast bones and the renderers of one group, and drives a
 * CSwingWork for them once per frame. Register, unregister and renderer calls only edit the lists
 * and set a dirty flag. The next UpdateBone then drops destroyed entries, hands the lists to the
 * work object and resets forces. Unless the update is forced, the group is skipped while none of
 * its renderers is visible, and a flip in visibility triggers a force reset instead of a transform
 * step. SetActive only suppresses the transform step, not rebuilds or resets.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

namespace CSwing
{
	/// <summary>
	/// C-Swing bone group.
	/// </summary>
	public class CSwingGroup
	{
		private List<CSwingDynamicBone> _dynamicList;
		private List<CSwingStaticBone> _staticList;
		private List<CSwingBreastBone> _breastList;
		// bone group belong to same rendererList
		private List<Renderer> _rendererList;

		private CSwingWork _work;
		/// <summary>
		/// Set by every register, unregister and renderer call, and cleared only after UpdateBone
		/// has rebuilt the work object's bone lists.
		/// </summary>
		private bool _changed;

		private bool _active;
		/// <summary>
		/// One-shot request: the next UpdateBone calls ResetForce instead of UpdateTransform, then
		/// clears it.
		/// </summary>
		private bool _reset;

		private bool _isVisible;

		public CSwingGroup() {
			_dynamicList = new List<CSwingDynamicBone>();
			_staticList = new List<CSwingStaticBone>();
			_breastList = new List<CSwingBreastBone>();
			_rendererList = new List<Renderer>();
			_work = new CSwingWork();
			_changed = false;
			_active = true;
		}

		/// <summary>
		/// In any frame where the lists were rebuilt or visibility flipped, forces are reset and no
		/// transform step runs. For example, a group that turns visible again is reset rather than
		/// stepped from stale motion. With forceUpdate true, CheckVisible is skipped, so _isVisible
		/// is not refreshed.
		/// </summary>
		public void UpdateBone(bool forceUpdate, IList<CSwingWorkStaticBone> wholeStaticList) {
			if (!forceUpdate) {
				bool changed;
				bool visible = CheckVisible(out changed);
				if (!visible) {
					return;
				}
				if (changed) {
					_reset = true;
				}
			}

			if (_changed) {
				// The comparison with null uses Unity's overloaded equality, so components
				// destroyed since they registered are removed before the lists reach the work
				// object.
				_dynamicList.RemoveAll(obj => obj == null);
				_staticList.RemoveAll(obj => obj == null);
				_breastList.RemoveAll(obj => obj == null);
				_work.UpdateBoneList(_dynamicList, _staticList, _breastList);
				_reset = true;
				_changed = false;
			}

			if (_reset) {
				ResetForce();
				_reset = false;
			} else {
				if (_active) {
					_work.UpdateTransform(wholeStaticList);
				}
			}
		}

		public void RegisterDynamic(CSwingDynamicBone dynaicBone) {
			_changed = true;
			_dynamicList.Add(dynaicBone);
			// The list is re-sorted after every add, so it keeps the bone type's own ordering no
			// matter what order bones register in.
			_dynamicList.Sort();
		}

		public void RegisterStatic(CSwingStaticBone staticBone) {
			_changed = true;
			_staticList.Add(staticBone);
		}

		public void RegisterBreast(CSwingBreastBone breastBone) {
			_changed = true;
			_breastList.Add(breastBone);
			if (_breastList.Count > 2) {
				Debug.LogWarning("胸が2個以上-" + _breastList.Count);
			}
		}

		public void RegisterRenderes(IEnumerable<Renderer> rendererList) {
			_changed = true;
			_rendererList.AddRange(rendererList);
		}

		public void ClearRenderers() {
			_changed = true;
			_rendererList.Clear();
		}

		public void UnRegister(CSwingBone bone) {
			_changed = true;
			CSwingDynamicBone d = bone as CSwingDynamicBone;
			if (d != null) {
				_dynamicList.Remove(d);
			}
			CSwingBreastBone b = bone as CSwingBreastBone;
			if (b != null) {
				_breastList.Remove(b);
			}
			CSwingStaticBone s = bone as CSwingStaticBone;
			if (s != null) {
				_staticList.Remove(s);
			}
		}

		public void ResetForce() {
			if (_work != null) {
				_work.ResetForce();
			}
		}

		public void UpdateCollider() {
			_work.UpdateCollider();
		}

		public void SetActive(bool active) {
			_active = active;
		}

		public CSwingWork GetWork() {
			return _work;
		}

		/// <summary>
		/// Dynamic, static and breast bones are all counted. The manager removes an empty group
		/// on unregister.
		/// </summary>
		public bool IsEmpty() {
			if (_dynamicList.Count == 0 && _staticList.Count == 0 && _breastList.Count == 0) {
				return true;
			}
			return false;
		}

		public bool CheckVisible(out bool changed) {
			bool lastVisible = _isVisible;
			_isVisible = false;
			// An empty renderer list or one holding only destroyed renderers counts as invisible;
			// the loop stops at the first visible renderer.
			for (int i = 0; i < _rendererList.Count; i++) {
				Renderer renderer = _rendererList[i];
				if (renderer != null && renderer.isVisible) {
					_isVisible = true;
					break;
				}
			}

			changed = (lastVisible != _isVisible);

			return _isVisible;
		}
	}
}
