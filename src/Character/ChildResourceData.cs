/*
 * Wraps one child part of a character model (body, face, animal or prop), rooted at a Transform.
 * The constructor collects the part's Animator, renderers, materials, CSwing bones and
 * "J_"-prefixed joint poses. Clip playback goes through a lazily added AnimatorAnimationClipPlayer
 * and is ignored while playerDisabled is set. PlayClip ends with OnAnimatorReset, which the
 * subclasses override to re-apply their idle state after each new clip. The face subclass drives
 * its talk animation from an audio FFT in OnUpdate; the animal and prop subclasses group renderers
 * so they can be shown or hidden apart.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using CSwing;
using TalsaRa.StringExtension;

namespace Character
{
	public partial class ChildResourceData
	{
		/// <summary>
		/// Stays null until InitializeRootBone runs, so GetBoneLinkList returns null before that
		/// call.
		/// </summary>
		List<BoneLinkData> _rootBoneLinkList;
		AnimatorAnimationClipPlayer _player;

		public ChildResourceData( int modelIndex, string name, ChildResourceType type, Transform rootTransform, RuntimeAnimatorController controller, CharacterModelData data )
		{
			this.modelIndex = modelIndex;
			this.name = name;
			this.type = type;
			gameObject = rootTransform.gameObject;
			transform = rootTransform;
			partsController = rootTransform.GetComponent<CharacterPartsController>();
			effect = rootTransform.GetComponent<FXMotion>();
			transforms = new List<ChildResourceTransformData>();
            
			animator = transform.GetComponent<Animator>();
			if (animator != null && controller != null)
			{
				// Wraps the shared controller in a new AnimatorOverrideController, so each
				// instance owns its own controller; Destroy later destroys exactly this object.
				animator.runtimeAnimatorController = new AnimatorOverrideController{runtimeAnimatorController = controller};
				animator.runtimeAnimatorController.name = name;
				animator.cullingMode = AnimatorCullingMode.AlwaysAnimate;
				// Rebind after swapping the controller so the Animator re-resolves its bindings
				// against this hierarchy; AlwaysAnimate above keeps it evaluating when off screen.
				animator.Rebind();
			}


			this.data = data;

			// Passing true also gathers renderers on inactive children, so every later show/hide
			// covers them as well.
			renderers = new List<Renderer>( transform.GetComponentsInChildren<Renderer>( true ));
			materials = new List<MaterialData>();
			skinRenderers = new List<SkinnedMeshRenderer>();

			cswings = new List<CSwingBone>( transform.GetComponentsInChildren<CSwingBone>( true ));

			// Materials and skinned renderers are only collected in play mode; in the editor the
			// materials and skinRenderers lists stay empty.
			if (Application.isPlaying)
			{
				foreach (var renderer in renderers)
				{
					var skinRenderer = renderer as SkinnedMeshRenderer;
					if (skinRenderer != null)
					{
						skinRenderers.Add( skinRenderer );
					}

					foreach (var mat in renderer.materials)
					{
						// One MaterialData per material slot, using the per-renderer instances
						// that Renderer.materials returns.
						materials.Add(new MaterialData(this, mat, renderer));
					}
				}

				for (int i = 0; i < cswings.Count; ++i)
				{
					cswings[i].Initialize( modelIndex );
				}

				// The collider update runs once, after every bone of this model index has been
				// initialized.
				CSwingManager.Instance.UpdateCollider( modelIndex );
			}

			{
				// This local shadows the transforms property; without the true flag only active
				// objects are searched, and the root itself is included. A child named "J_Head" is
				// snapshotted, while one named "Mesh" is not.
				var transforms = transform.GetComponentsInChildren<Transform>();
				foreach (var t in transforms)
				{
					if (t.name.FastStartsWith("J_"))
					{
						this.transforms.Add(new ChildResourceTransformData( t ));
					}
				}
			}
		}

		public int modelIndex { get; private set; }
		public string name { get; private set; }
		public ChildResourceType type { get; private set; }
		public Animator animator { get; private set; }
		public CharacterPartsController partsController { get; private set; }
		public GameObject gameObject { get; private set; }
		public Transform transform { get; private set; }
		public List<Renderer> renderers { get; private set; }
		public List<SkinnedMeshRenderer> skinRenderers { get; private set; }
		public List<MaterialData> materials { get; private set; }
		public List<CSwingBone> cswings { get; private set; }
		public FXMotion effect { get; private set; }

		public bool playerDisabled{ get; private set; }
		public CharacterModelData data { get; private set; }
		public List <ChildResourceTransformData>transforms{ get; private set; }

		/// <summary>
		/// The component is added on first access, so any non-disabled playback call or query
		/// attaches it to the root object.
		/// </summary>
		private AnimatorAnimationClipPlayer player
		{
			get
			{
				if (_player == null)
				{
					_player = this.transform.gameObject.AddComponent<AnimatorAnimationClipPlayer>();
				}
				return _player;
			}
		}

		/// <summary>
		/// Only direct children are examined, because iterating a Transform yields its immediate
		/// children. Each "J_" child links to the bone of the first boneMap key it starts with, in
		/// dictionary order. Children with no matching key are skipped. Returns false only when
		/// there is no "J_" child, and true even if nothing was linked.
		/// </summary>
		public bool InitializeRootBone( Dictionary<string, BoneData> boneMap )
		{
			_rootBoneLinkList = new List<BoneLinkData>();

            var transformList = new List<Transform>();
			foreach (Transform child in transform)
			{
				if (child.name.FastStartsWith("J_"))
				{
					transformList.Add(child);
				}
			}

			if (transformList.Count == 0)
			{
				return false;
			}

			for (int i = 0; i < transformList.Count; ++i)
			{
				foreach (var keyValue in boneMap)
				{
					if (transformList[i].name.FastStartsWith( keyValue.Key ))
					{
						_rootBoneLinkList.Add( new BoneLinkData( transformList[i], keyValue.Value.transform ));
						break;
					}
				}
			}

			return true;
		}

		public virtual void SetActiveRenderer( bool isActive )
		{
			_SetActiveRenderers( renderers, isActive );
		}

		/// <summary>
		/// Returns true at the first enabled renderer; an empty list gives false.
		/// </summary>
		public bool HasActiveRenderer()
		{
			foreach (var r in renderers)
			{
				if (r.enabled == true)
				{
					return true;
				}
			}
			
			return false;
		}

		public List<BoneLinkData> GetBoneLinkList()
		{
			return _rootBoneLinkList;
		}

		public void EnablePlayer()
		{
			this.playerDisabled = false;
		}

		public void DisablePlayer()
		{
			this.playerDisabled = true;
		}

		/// <summary>
		/// An exact zero transition plays at once, and any other value cross-fades. The clip is
		/// then sampled at time 0 so the pose changes right away. Each
		/// AnimatorClipPlayerCustomState gets the loop flag, and OnAnimatorReset lets subclasses
		/// restore state the new clip overrode. An Animator is required here.
		/// </summary>
		public void PlayClip( AnimationClip clip, float transitionDuration = 0f, bool useAdditiveLoop = true )
		{
			if( this.playerDisabled ){ return; }

			if( transitionDuration.Equals( 0f ))
			{
				this.player.Play( clip );
			}
			else
			{
				this.player.CrossFade( clip, transitionDuration );
			}

			clip.SampleAnimation( this.transform.gameObject, 0f );
			foreach (var custom in animator.GetBehaviours<AnimatorClipPlayerCustomState>())
			{
				custom.useAdditiveLoop = useAdditiveLoop;
			}

			OnAnimatorReset();
		}

		public void SeekClip( float time )
		{
			if( this.playerDisabled ){ return; }

			this.player.Seek( time );
		}

		public void PauseClip()
		{
			if( this.playerDisabled ){ return; }

			this.player.Pause();
		}

		public void ResumeClip()
		{
			if( this.playerDisabled ){ return; }

			this.player.Resume();
		}

		/// <summary>
		/// While disabled, the queries report not paused, not playing and a normalized time of 0
		/// without touching the player.
		/// </summary>
		public bool IsPauseClip()
		{
			if( this.playerDisabled ){ return false; }

			return this.player.IsPause();
		}

		public bool IsPlayClip()
		{
			if( this.playerDisabled ){ return false; }

			return this.player.IsPlay();
		}
		public void StopClip()
		{
			if( this.playerDisabled ){ return; }

			this.player.Stop();
		}

		public void ResetClips()
		{
			if( this.playerDisabled ){ return; }

			this.player.ResetClips();
		}
		
		public float GetNormalizedTime()
		{
			if( this.playerDisabled ){ return 0f; }

			return this.player.GetNormalizedTime();
		}

		public void SwitchMesh(CharacterPartsMeshType type)
		{
			if (this.partsController != null)
			{
				this.partsController.SwitchMesh(type);
			}
		}

		/// <summary>
		/// Each bone is unregistered before it is destroyed, and its slot is nulled but kept in the
		/// list. Only an AnimatorOverrideController is destroyed, which is the kind the constructor
		/// creates.
		/// </summary>
		public void Destroy()
		{
			if (cswings != null)
			{
				for (int i = 0; i < cswings.Count; ++i)
				{
					cswings[i].UnRegister();
					UnityEngine.Object.DestroyImmediate(cswings[i]);
					cswings[i] = null;
				}
			}

			if (animator != null)
			{
				var controller = animator.runtimeAnimatorController as AnimatorOverrideController;
				if (controller != null)
				{
					UnityEngine.Object.DestroyImmediate(controller);
				}
			}
		}
		
		/// <summary>
		/// Empty in the base; the face subclass overrides it to drive lip sync each frame.
		/// </summary>
		public virtual void OnUpdate(){}

		public virtual void OnAnimatorReset(){}
	}

	public class ChildBodyResourceData : ChildResourceData
	{
		/// <summary>
		/// Remembered so OnAnimatorReset can write the same idle type back after PlayClip.
		/// </summary>
		CharacterModelDefine.BodyIdleType _type = CharacterModelDefine.BodyIdleType.TYPE_A;

		public ChildBodyResourceData(int modelIndex, string name, Transform trans, RuntimeAnimatorController controller, CharacterModelData data)
			: base( modelIndex, name, ChildResourceType.BODY, trans, controller, data )
		{
		}

		public void SetIdleMotion( CharacterModelDefine.BodyIdleType type )
		{
			_type = type;
			// The "IdleType" integer parameter selects the idle branch in the animator controller.
			animator.SetInteger( "IdleType", (int)type );
		}

		public override void OnAnimatorReset()
		{
			SetIdleMotion( _type );
		}
	}

	public class ChildFaceResourceData : ChildResourceData
	{
		bool _isTalk;
		CharacterTalkAnimator _talk;
		CharacterTalkFFT _fft;
		bool _usePosition;
		Vector3 _defaultSourcePosition;
		AudioClip _playingClip;

		int _talkSpeedId;

		public ChildFaceResourceData( int modelIndex, string name, Transform trans, RuntimeAnimatorController controller, CharacterModelData data )
			: base( modelIndex, name, ChildResourceType.FACE, trans, controller, data )
		{
			// Adds the talk animator and FFT components to the face root once; every talk call
			// reuses them.
			_talk = this.transform.gameObject.AddComponent<CharacterTalkAnimator>();
			_isTalk = false;
			_fft = this.transform.gameObject.AddComponent<CharacterTalkFFT>();
			_talkSpeedId = Animator.StringToHash("TalkSpeed");
		}

		public CharacterTalkAnimator talk
		{
			get
			{
				return _talk;
			}
		}

		/// <summary>
		/// Starts talking first, then binds the FFT to the source. The current clip is stored so
		/// OnUpdate can notice a clip change. With usePosition, the source's starting position is
		/// saved so Reset can restore it.
		/// </summary>
		public void PlayTalk( AudioSource source, bool usePosition )
		{
			PlayTalk();

			_fft.Setup( source );
			_usePosition = usePosition;
			if (source != null)
			{
				_playingClip = source.clip;
				if (_usePosition)
				{
					_defaultSourcePosition = source.transform.position;
				}
			}
		}

		public void PlayTalk()
		{
			this._isTalk = true;
			// Talk speed comes from the model data, written through the cached "TalkSpeed" hash.
			this.animator.SetFloat(_talkSpeedId, data.talkSpeed);
		}

		public void StopTalk()
		{
			Reset();
		}

		void Reset()
		{
			if (_usePosition && _fft.audioSource != null)
			{
				_fft.audioSource.transform.position = _defaultSourcePosition;
			}
			_fft.Reset();
			_playingClip = null;
			_talk.isTalk = false;
			_isTalk = false;
		}

		/// <summary>
		/// While talking with a source, a changed clip ends the talk. Otherwise the FFT decides
		/// whether the mouth moves, and with usePosition the source follows the face every frame.
		/// Talking with no source keeps the mouth flag constantly on.
		/// </summary>
		public override void OnUpdate()
		{
			if (_isTalk)
			{
				if (_fft.audioSource != null)
				{
					if (_fft.audioSource.clip != _playingClip)
					{
						Reset();
						return;
					}

					_fft.UpdateFFT();
					_talk.isTalk = _fft.isTalk;
					if (_usePosition)
					{
						_fft.audioSource.transform.position = this.transform.position;
					}
				}
				else
				{
					_talk.isTalk = true;
				}
			}
			else
			{
				_talk.isTalk = false;
			}
		}
	}

	public class ChildAnimalResourceData : ChildResourceData
	{
		string _id;

		/// <summary>
		/// Index of the animator layer named "Idle"; every idle state lookup and play uses this
		/// layer.
		/// </summary>
		int _animalLayer;
		SortedDictionary<string, int> _animalHashTable;

		public List<Renderer> earRenderers { get; private set; }
		public List<Renderer> tailRenderers { get; private set; }
		public List<Renderer> commonRenderers { get; private set; }

		bool _activeState;
		bool _hideEar;
		bool _hideTail;
		/// <summary>
		/// Ears show only when they are not hidden and the whole part is active. For example, after
		/// SetActiveRenderer(false), setting hideEar to false leaves the ears off.
		/// </summary>
		public bool hideEar
		{
			set	{
				_hideEar = value;
				_SetActiveRenderers(earRenderers, (!value && _activeState));
			}
			get { return _hideEar; }
		}

		public bool hideTail
		{
			set	{
				_hideTail = value;
				_SetActiveRenderers(tailRenderers, (!value && _activeState));
			}
			get { return _hideTail; }
		}
		
		public ChildAnimalResourceData( int modelIndex, string name, Transform trans, RuntimeAnimatorController controller, CharacterModelData data )
			: base( modelIndex, name, ChildResourceType.ANIMAL, trans, controller, data )
		{
			_activeState = true;
			_animalLayer = animator.GetLayerIndex("Idle");
			earRenderers = new List<Renderer>();
			tailRenderers = new List<Renderer>();
			commonRenderers = new List<Renderer>();
			// Renderers are sorted by name suffix into ear, tail and the rest, so
			// SetActiveRenderer can apply the hide flags to each group separately.
			foreach(var renderer in renderers)
			{
				if(renderer.name.FastEndsWith("_AnmlEar"))
				{
					earRenderers.Add(renderer);
				}
				else if(renderer.name.FastEndsWith("_AnmlTail"))
				{
					tailRenderers.Add(renderer);
				}
				else
				{
					commonRenderers.Add(renderer);
				}
			}
		}

		public override void SetActiveRenderer( bool isActive )
		{
			_activeState = isActive;
			_SetActiveRenderers(commonRenderers, isActive);
			_SetActiveRenderers(earRenderers, (isActive && !_hideEar));
			_SetActiveRenderers(tailRenderers, (isActive && !_hideTail));
		}

		/// <summary>
		/// The raw id, even null, is stored so OnAnimatorReset replays the same request; null or
		/// empty plays "idle". State hashes are cached per id. A missing state is logged and falls
		/// back to "miy" when that exists. That recursive call also stores "miy" as the id for
		/// later resets.
		/// </summary>
		public void PlayAnimalIdleLayer( string id )
		{
			_id = id;
			if (string.IsNullOrEmpty( id ))
			{
				id = "idle";
			}

			if (_animalHashTable == null)
			{
				_animalHashTable = new SortedDictionary<string, int>();
			}
			int stateName;
			if (!_animalHashTable.TryGetValue( id, out stateName ))
			{
				stateName = Animator.StringToHash( id );
				_animalHashTable.Add( id, stateName );
			}
			if (!animator.HasState( _animalLayer, stateName ))
			{
				Debug.LogErrorFormat( "Animal State not found! {0}", id );
				if (animator.HasState( _animalLayer, Animator.StringToHash( "miy" ) ))
				{
					PlayAnimalIdleLayer( "miy" );	//デフォルトアニメになるかもしれないもの
				}
			}
			else
			{
				animator.Play( stateName, _animalLayer );
			}
		}

		public override void OnAnimatorReset()
		{
			PlayAnimalIdleLayer( _id );
		}
	}

	public class ChildPropResourceData : ChildResourceData
	{
		SortedDictionary<string, List<Renderer>> _propRenderers;

		public ChildPropResourceData( int modelIndex, string name, Transform trans, RuntimeAnimatorController controller, CharacterModelData data )
			: base( modelIndex, name, ChildResourceType.PROP, trans, controller, data )
		{
			_propRenderers = new SortedDictionary<string, List<Renderer>>();

			// Walks up from each renderer to just below the root. Every ancestor whose name starts
			// with the head prop prefix gets the renderer, keyed by that ancestor's name, so one
			// renderer can fall into several groups.
			foreach (var renderer in renderers)
			{
				var t = renderer.transform;
				//頭につけるパーツのみ取得する
				while (t != null)
				{
					if (t.name.FastStartsWith( CharacterModelDefine.PROP_NAME_HEAD ))
					{
						List<Renderer> rList;
						if (!_propRenderers.TryGetValue( t.name, out rList ))
						{
							rList = new List<Renderer>();
							_propRenderers.Add( t.name, rList );
						}
						rList.Add( renderer );
					}
					t = t.parent;
					if (t == transform)
					{
						break;
					}
				}
			}
		}

		/// <summary>
		/// Disables the renderers of every head prop group not named in the list; listed groups are
		/// never re-enabled. An empty list hides them all, and null does nothing.
		/// </summary>
		public void DisableOthers( List<string> propNames )
		{
			if (propNames == null)
			{
				return;
			}

			foreach (var propRenderer in _propRenderers)
			{
				if (!propNames.Contains( propRenderer.Key ))
				{
					var r = propRenderer.Value;
					if (r != null)
					{
						for (int i = 0; i < r.Count; ++i)
						{
							var renderer = r[i];
							renderer.enabled = false;
						}
					}
				}
			}
		}
	}

	/// <summary>
	/// Snapshot of a joint's local position, rotation and scale taken when the part is built.
	/// </summary>
	public struct ChildResourceTransformData
	{
		public ChildResourceTransformData( Transform transform )
		{
			this.transform = transform;
			this.position = transform.localPosition;
			this.rotation = transform.localRotation;
			this.scale = transform.localScale;
		}
		public Transform transform { get; private set; }
		public Vector3 position { get; private set; }
		public Quaternion rotation { get; private set; }
		public Vector3 scale { get; private set; }
	}

	/// <summary>
	/// Captures the local scale at Awake and writes it back in every LateUpdate, so scale changes
	/// made earlier in the frame do not last.
	/// </summary>
	public class CharacterScaleIgnore : MonoBehaviour
	{

		Vector3 _scale;
		void Awake()
		{
			_scale = transform.localScale;
		}
		void LateUpdate()
		{
			transform.localScale = _scale;
		}
	}
}
