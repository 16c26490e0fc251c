using UnityEngine;
using TalsaRa;

namespace Home
{
	public abstract class CommonDetailWindowParts : MonoBehaviourExtend
	{
		/// <summary>
		/// ベースウインドウGO ダイアログウインドウの親GOに切り替える
		/// </summary>
		protected GameObject baseWindow;

		/// <summary>
		/// 詳細情報表示パーツの作成
		/// </summary>
		public abstract T CreateContentsParts<T>() where T : MonoBehaviourExtend;

		/// <summary>
		/// 必要なデータのセットアップ
		/// </summary>
		public abstract void InitDetailWindowPart();

		/// <summary>
		/// 詳細情報のコンテンツ追加
		/// </summary>
		public abstract void AddContentsParts<T>() where T : MonoBehaviourExtend;

		/// <summary>
		/// ウインドウを表示する
		/// </summary>
		/// <param name="executer">表示のリクエストをかけるMonoBehaviour</param>
		public abstract void ShowWindow(MonoBehaviour executer);

		/// <summary>
		/// ウインドウを隠す
		/// </summary>
		/// <param name="executer">隠すリクエストをかけるMonoBehaviour</param>
		public abstract void HideWindow(MonoBehaviour executer);

		protected void Awake()
		{
 
			// Requires a child named BaseWindow; Find returns null without one and this line
			// throws.
			baseWindow = transform.Find("BaseWindow").gameObject;
			OnAwake();
		}

		protected virtual void OnAwake() {}

		protected void Start()
		{
			OnStart();
		}

		protected virtual void OnStart() {}
		/// <summary>
		/// 詳細表示ウインドウを作成
		/// </summary>
		/// <returns>The detail window.</returns>
		/// <param name="parent">Parent.</param>
		/// <typeparam name="T">The 1st type parameter.</typeparam>
		public static T CreateDetailWindow<T>(GameObject parent) where T : MonoBehaviourExtend
		{
			// Every window comes from the same shared template prefab; if the prefab lacks T, the
			// component is added at runtime.
			var obj = (GameObject)Instantiate(Resources.Load("Prefabs/Parts/Profile/CommonDetailWindow"));
			T detail = obj.GetComponent<T>();
			if(detail == null) {
				detail = obj.AddComponent<T>();
			}
			detail.AddChildWithLocalTransform(detail.gameObject, parent);
			// The layer is copied from the parent so the window renders with the parent's camera.
			NGUITools.SetLayer(detail.gameObject, parent.layer);
			return detail;
		}
	}
}
