/*
 * Shows a window for entering a serial number and builds the connection that carries it, with a
 * popup for an empty entry and a result window for the server's message. The entered code is kept
 * in the static field serialcode, which SendSerialNumber reads when it creates the connection.
 */
using UnityEngine;
using Network;
using Dalnomex.Api;

namespace SerialNumber
{
    public class SerialNumberInput : MonoBehaviour
    {
        /// <summary>
        /// Shared by all callers; it holds the last non-empty code accepted by the OK handler.
        /// </summary>
        public static string serialcode = string.Empty;

        public static void ShowSerialNumberWindow(GameObject parent, System.Action onSceneChangeHandler)
        {
            DalnomexCommonWindowBase window = DalnomexCommonWindowBase.CreateCommonWindow(parent);
            var content = SerialNumberInputContent.Create(window.baseSprite.gameObject);

            window.SetTitle("請輸入兌換碼")
                  .SetWindowSize(DalnomexCommonWindowBase.WindowSize.SIZE_BILLING)
                  .AddButton(DalnomexCommonWindowBase.ButtonType.DOUBLE_CANCEL, () =>
                  {
                      window.Close();
                  })
                  .AddButton(DalnomexCommonWindowBase.ButtonType.DOUBLE_OK, () =>
                  {
                      // An empty entry opens an error popup and leaves the input window open.
                      if (string.IsNullOrEmpty(content.SerialNumberInputVal))
                      {
                          var windowPopup = DalnomexCommonWindowBase.CreateCommonWindow(parent);
                          windowPopup.SetTitle(Localize.Get("invitation.result_window.fail.title"))
                                     .SetMessage("欄位不可為空白！")
                                     .SetWindowSize(DalnomexCommonWindowBase.WindowSize.SIZE_S)
                                     .Open();
                      }
                      else
                      {
                          // The code is copied to serialcode before SendSerialNumber, which reads
                          // that field rather than taking the code as an argument; the input field
                          // is then cleared.
                          serialcode = content.SerialNumberInputVal;
                          var isSent = SendSerialNumber(parent,onSceneChangeHandler);
                          content.SerialNumberInputVal = string.Empty;
                      }
                  })
                  .SetContentsAnchor(content.gameObject);
            window.Open();
        }

        public static void ShowSerialNumberInputResultWindow(string message, GameObject parent, System.Action onSceneChangeHandler)
        {
            DalnomexCommonWindowBase window = DalnomexCommonWindowBase.CreateCommonWindow(parent);

            window.SetTitle(Localize.Get("invitation.result_window.success.title"))
                  .SetWindowSize(DalnomexCommonWindowBase.WindowSize.SIZE_S)
                  .SetMessage(message)
                  .AddButton(DalnomexCommonWindowBase.ButtonType.SINGLE_OK, () =>
                  {
                      window.Close();
                  });
            window.Open();
        }

        private static bool SendSerialNumber(GameObject parent, System.Action onSceneChangeHandler)
        {
            // The response callback treats null as failure; a non-null response with a message
            // shows it in the result window.
            SerialNumberConnection connection = new SerialNumberConnection(serialcode, (dto) =>
            {
                if (dto == null)
                {
                    return false;
                }
                if (dto.message != null)
                {
                    ShowSerialNumberInputResultWindow(dto.message, parent, onSceneChangeHandler);
                }

                return true;
            });

            // The returned value is true in every case, independent of the response.
            return true;
        }
    }
}
