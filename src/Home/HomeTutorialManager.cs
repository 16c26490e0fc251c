/*
 * Drives the home-screen story tutorial. Each Step method fetches a story script from the server
 * and plays it in the story view; when the script ends, it records a checkpoint under the MAIN key
 * and switches the home display to the next screen. Some steps first advance the server tutorial
 * step by one through TutorialProceedCroutine and wait for that request to finish. Checkpoints
 * live only in this component's dictionary, and Step6StoryCoroutine and Step7StoryCoroutine read
 * them to decide whether to advance the server step. TutorialEndCoroutine closes the flow with a
 * home start request and the login bonus screen.
 */
using System;
using System.Collections;
using System.Collections.Generic;

namespace Home
{
public class HomeTutorialManager : TalsaRa.MonoBehaviourExtend
{
	public enum TutorialProgressKey
	{
		NONE		= 0,	// チュートリアル未進行
		MAIN		= 1,
		TRAINING	= 2
	}

	public Network.UserTutorialInfo TutorialInfo
	{
		get
		{
			Network.IUserInfo user = DalnomexDataManager.GetUser();
			return user.tutorial;
		}
	}

	private HomeSceneManager _manager;
	private TutorialInfoController _tutorialInfoController;
	/// <summary>
	/// Keys that were never set read back as TutorialProgress.NONE through GetProgress.
	/// </summary>
	private Dictionary<TutorialProgressKey, GameEnum.TutorialProgress> _progressDic = new Dictionary<TutorialProgressKey, GameEnum.TutorialProgress>();

	// Use this for initialization
	void Start()
	{
		// Every story callback switches the display through this HomeSceneManager, taken from the
		// same GameObject.
		_manager = gameObject.GetComponent <HomeSceneManager>();
	}

	public void SetProgress(TutorialProgressKey key, GameEnum.TutorialProgress value)
	{
		this._progressDic[key] = value;
	}

	public GameEnum.TutorialProgress GetProgress(TutorialProgressKey key)
	{
		GameEnum.TutorialProgress progress = GameEnum.TutorialProgress.NONE;
		this._progressDic.TryGetValue(key, out progress);
		return progress;
	}

	public bool CheckProgress(TutorialProgressKey key, GameEnum.TutorialProgress progress)
	{
		return this.GetProgress(key) == progress;
	}

	public TutorialInfoController GetTutorialController()
	{
		if (this._tutorialInfoController == null)
		{
			// Created on first request and reused afterwards.
			this._tutorialInfoController = TutorialInfoController.Create(gameObject);
		}
		return this._tutorialInfoController;
	}

	/// <summary>
	/// チュートリアル進行送信
	/// </summary>
	public IEnumerator TutorialProceedCroutine(string characterId, string userName, System.Action<bool> onFinished = null)
	{
		// Sends the step after the user's stored step, with an optional character id and user
		// name. The result reaches only onFinished, and the step coroutines here pass none, so a
		// failed send does not stop their story.
		Network.TutorialProceedConnection connection = new Network.TutorialProceedConnection(TutorialInfo.tutorialId, TutorialInfo.step+1, characterId, userName);
		yield return (connection);

		if(onFinished != null)
		{
			onFinished(connection.IsSuccess);
		}
	}

	public IEnumerator TotorialStoryStartCoroutine(System.Action onScriptEnd)
	{
		Dalnomex.Api.TutorialStoryStartResponseDto responseDto = null;

		Network.TutorialStoryStartConnection connection = new Network.TutorialStoryStartConnection((dto) =>
		{
			// The response is kept only when it is not null; a null response makes the callback
			// report false.
			if (dto == null)
				return false;
			responseDto = dto;
			return true;
		});
		yield return (connection);

		// On failure the coroutine stops without calling onScriptEnd, so the step sets no
		// checkpoint and switches no screen.
		if (!connection.IsSuccess)
		{
			yield break;
		}

		if (responseDto != null)
		{
			ScriptDisplayParameter param = new ScriptDisplayParameter();
			param.Type = GameEnum.StoryType.OTHER;
			param.ScriptText = responseDto.content;
			// The script's success flag is ignored; onScriptEnd runs for either outcome.
			param.OnScriptEnd = (bool isSuccess) => {
				if(onScriptEnd != null)
				{
					onScriptEnd();
				}
			};
			_manager.SwitchDisplayBlack(HomeSceneManager.DisplayState.STORY_VIEW, param);
		}
	}

	public void Step0Prologue()
	{
		GalleTec.API.EventLog("MISSION", "0", "0", "0");
		base.StartCoroutine(this.TotorialStoryStartCoroutine ( () =>
		{
			this.SetProgress(TutorialProgressKey.MAIN, GameEnum.TutorialProgress.CHECK_POINT_2);
			_manager.SwitchDisplayBlack(HomeSceneManager.DisplayState.TUTORIAL);
		}));
	}

	public IEnumerator Step0StoryCoroutine()
	{
		this.SetProgress(TutorialProgressKey.MAIN, GameEnum.TutorialProgress.CHECK_POINT_3);
		yield return base.StartCoroutine(this.TutorialProceedCroutine(null, null));

		base.StartCoroutine(this.TotorialStoryStartCoroutine ( () =>
		{
			this.SetProgress(TutorialProgressKey.MAIN, GameEnum.TutorialProgress.CHECK_POINT_4);
			_manager.SwitchDisplayBlack(HomeSceneManager.DisplayState.TUTORIAL);
		}));
	}

	public IEnumerator Step1StoryCoroutine(string characterId)
	{
		this.SetProgress(TutorialProgressKey.MAIN, GameEnum.TutorialProgress.CHECK_POINT_5);
		yield return base.StartCoroutine(this.TutorialProceedCroutine(characterId, null));

		base.StartCoroutine(this.TotorialStoryStartCoroutine(() =>
		{
			this.SetProgress(TutorialProgressKey.MAIN, GameEnum.TutorialProgress.CHECK_POINT_6);
			_manager.SwitchDisplayBlack(HomeSceneManager.DisplayState.QUEST_TOP);
		}));
	}

	public void Step4Story()
	{
		base.StartCoroutine(this.TotorialStoryStartCoroutine(() =>
		{
			this.SetProgress(TutorialProgressKey.MAIN, GameEnum.TutorialProgress.CHECK_POINT_7);
			_manager.SwitchDisplayBlack(HomeSceneManager.DisplayState.TRAINING_TOP);
		}));
	}

	public void Step5Story()
	{
		base.StartCoroutine(this.TotorialStoryStartCoroutine(() =>
		{
			this.SetProgress(TutorialProgressKey.MAIN, GameEnum.TutorialProgress.CHECK_POINT_8);
			_manager.SwitchDisplayBlack(HomeSceneManager.DisplayState.TUTORIAL);
		}));
	}

	public IEnumerator Step6StoryCoroutine()
	{
		// CHECK_POINT_8 からの チュートリアル進行保存
		if (this.CheckProgress(TutorialProgressKey.MAIN, GameEnum.TutorialProgress.CHECK_POINT_8))
		{
			// Only a caller at CHECK_POINT_8 advances the server step; entering with any other
			// checkpoint goes straight to the story.
			yield return base.StartCoroutine(this.TutorialProceedCroutine(null, null));
		}

		base.StartCoroutine(this.TotorialStoryStartCoroutine(() =>
		{
			this.SetProgress(TutorialProgressKey.MAIN, GameEnum.TutorialProgress.CHECK_POINT_9);
			_manager.SwitchDisplayBlack(HomeSceneManager.DisplayState.TUTORIAL);
		}));
	}

	public IEnumerator Step7StoryCoroutine()
	{
		GalleTec.API.EventLog("ROLE_CREATE", "0");
		// CHECK_POINT_9 からの チュートリアル進行保存
		if (this.CheckProgress(TutorialProgressKey.MAIN, GameEnum.TutorialProgress.CHECK_POINT_9))
		{
			yield return base.StartCoroutine(this.TutorialProceedCroutine(null,null));
		}

		base.StartCoroutine(this.TotorialStoryStartCoroutine(() =>
		{
			this.SetProgress(TutorialProgressKey.MAIN, GameEnum.TutorialProgress.CHECK_POINT_10);
			_manager.SwitchDisplayBlack(HomeSceneManager.DisplayState.TUTORIAL);
		}));
		// These logs run right after the story request starts, before its script ends, because
		// StartCoroutine returns at the coroutine's first yield.
		GalleTec.API.EventLog("ROLE_CREATE", "1");
		GalleTec.API.EventLog("REGISTRATION", new string[] { GalleTec.API.GetUserInfo().uid});
	}

	public void Step8Story()
	{
		base.StartCoroutine(this.TotorialStoryStartCoroutine(() =>
		{
			// The last story sets no checkpoint and leads to MY_PAGE.
			_manager.SwitchDisplayBlack(HomeSceneManager.DisplayState.MY_PAGE);
		}));
	}

	/// <summary>
	/// チュートリアル終了
	/// </summary>
	public IEnumerator TutorialEndCoroutine()
	{
		// ログインボーナスチェック
		Network.HomeStartConnection connection = new Network.HomeStartConnection((a) =>
		{
			// Any response is accepted, and the login bonus screen opens after the request whether
			// or not it succeeded.
			return true;
		});
		yield return (connection);

		_manager.SwitchDisplayBlack(HomeSceneManager.DisplayState.LOGINBONUS);

		GalleTec.API.EventLog("MISSION", "0", "1", "9");
		yield break;
	}
}
}
