/*
 * Hosts the contact form in a drag list that holds one real cell. It keeps the list's cell height
 * and scroll limit in step with the form's height, which can change. SetUpCell builds the list and
 * records the starting edgeEnd. Update then checks each frame whether the form's height has
 * changed.
 */
namespace Home
{
	using System.Collections.Generic;
	using UnityEngine;
	using TalsaRa;

	public class ContactFormContent : MonoBehaviourExtend
	{
		/// <summary>
		/// リストを表示する領域
		/// </summary>
		[SerializeField, Tooltip("リストを表示する領域")]
		protected ListDragArea listDragArea;
		[SerializeField]
		private ContactFormRealCell realCell;
		
		private ContactFormVirtualCell virturalCell;
		
		private ContactFormRealCell cellInstance;

		public ContactFormRealCell Cell
		{
			get { return this.cellInstance; }
		}

		/// <summary>
		/// The drag object's edgeEnd right after setup. Later limits are this value plus the cell's
		/// StretchSize.
		/// </summary>
		private float baseEdgeEnd;

		/// <summary>
		/// プレハブから生成する
		/// </summary>
		/// <param name="parent">親GameObject</param>
		public static ContactFormContent Create(GameObject parent, ContactFormWindow window)
		{
			var obj = (GameObject)Instantiate(Resources.Load("Prefabs/Window/ContactForm/ContactFormContent"));
			var contactFormContent = obj.GetComponent<ContactFormContent>();
			contactFormContent.MoveParentWithLocalTransform(parent);
			contactFormContent.SetLayer(parent.layer);
			contactFormContent.SetUpCell(window);
			return contactFormContent;
		}

		/// <summary>
		/// The cell is given the window before its height is read. The list cell is 150 taller than
		/// the form.
		/// </summary>
		private void SetUpCell(ContactFormWindow window)
		{
			cellInstance = Instantiate(realCell);

			this.cellInstance.SetWindow(window);
			this.cellInstance.FixCenterPosition();
			this.listDragArea.CellHeight = this.cellInstance.Height + 150;

			this.listDragArea.ListClear();
			this.listDragArea.CellAdd(cellInstance);
			this.virturalCell = new ContactFormVirtualCell(0, new Vector2(480, this.listDragArea.CellHeight));
			var list = new List<ListVirtualCellBase>();
			list.Add(this.virturalCell);
			this.listDragArea.SetVirtualCellList(list);
			this.listDragArea.SortUpdate();
			this.listDragArea.SetInitialize();

            this.baseEdgeEnd = this.listDragArea.DragObject.edgeEnd;
        }

        /// <summary>
        /// Polls the form height every frame. When Height + 150 differs from CellHeight by more
        /// than 0.1, it updates the cell size and the scroll limit. For example, if the height
        /// grows from 400 to 460, CellHeight moves from 550 to 610.
        /// </summary>
        private void Update()
        {
            if (Mathf.Abs(this.listDragArea.CellHeight - (this.cellInstance.Height + 150)) > 0.1f)
            {
                this.virturalCell.UpdateCellSize(new Vector2(480, this.listDragArea.CellHeight));
                this.listDragArea.CellHeight = this.cellInstance.Height + 150;
                this.listDragArea.DragObject.edgeEnd = this.baseEdgeEnd + this.cellInstance.StretchSize;
            }
        }
	}
}
