/*
 * Shows the home menu as a single cell inside a ListDragArea. Create instantiates the prefab and
 * calls SetUpCell before returning. SetUpCell clones the serialized real cell, gives it the
 * notification counts and the window, and sizes the list from it. It then registers one matching
 * virtual cell.
 */
using UnityEngine;
using System.Collections.Generic;
using TalsaRa;

namespace Home
{
	public class HomeMenuContent : MonoBehaviourExtend 
	{
		//リストの総合的な管理
		[SerializeField] protected ListDragArea listDragArea;
		//リアルセル
		[SerializeField] private HomeMenuRealCell realCell;
		
		//バーチャルセル
		private HomeMenuVirtualCell virturalCell;
		
		//セルの実態
		private HomeMenuRealCell cellInstance;
		
		public static HomeMenuContent Create(GameObject parent, HomeMenuWindow window, Dictionary<HomeMenuController.NotiType, int> notiCountList)
		{
			var obj = Instantiate(Resources.Load("Prefabs/Window/HomeMenu/HomeMenuContent")) as GameObject;
			var cont = obj.GetComponent<HomeMenuContent>();
			cont.MoveParentWithLocalTransform(parent);
			cont.SetLayer(parent.layer);
			cont.SetUpCell(window, notiCountList);
			return cont;
		}
		
		private void SetUpCell(HomeMenuWindow window, Dictionary<HomeMenuController.NotiType, int> notiCountList)
		{
			//インスタンス生成（複製）
			this.cellInstance = GameObject.Instantiate<HomeMenuRealCell>(realCell);
			
			// The counts and the window go to the clone, not to the serialized cell.
			this.cellInstance.UpdateNoti(notiCountList);
			this.cellInstance.SetWindow(window);
			this.cellInstance.FixCenterPosition();

			//セルの大きさをListDragAreaに教える
			this.listDragArea.CellHeight = cellInstance.height + 150f;

			// The list is cleared first, so the clone is its only real cell.
			this.listDragArea.ListClear();
			this.listDragArea.CellAdd(cellInstance);

			// The single virtual cell at index 0 has a fixed width of 480 and the list's padded
			// cell height, which is the clone's height plus 150.
			this.virturalCell = new HomeMenuVirtualCell(0, new Vector2(480f, this.listDragArea.CellHeight));
			
			var list = new List<ListVirtualCellBase>();
			list.Add(this.virturalCell);
			this.listDragArea.SetVirtualCellList(list);
			
			this.listDragArea.SortUpdate();
			this.listDragArea.SetInitialize();
		}
	}
}
