/*
 * IDisplayChangeParameter is the base class for payloads. DisplayChangeLogicBase holds the from/to
 * pair that DisplayChanger drives: ChangeCoroutine runs to completion, then the changer's end
 * action, then ChangeEnd.
 */
using UnityEngine;
using System.Collections;

namespace TalsaRa
{
    /// <summary>
    /// シーン変更ロジックの引数となるクラスです。
    /// 必要な引数があればオーバーライドしてください。
    /// </summary>
    public class IDisplayChangeParameter
    {

    }

    /// <summary>
    /// シーン変更ロジックです。
    /// 事前処理、事後処理に実装したい処理をオーバーライドしてください。
    /// </summary>
    public abstract class DisplayChangeLogicBase
    {

        /// <summary>
        /// 継承先で実装して下さい。
        /// </summary>
        public abstract IEnumerator ChangeCoroutine(DisplayChanger changer);

        /// <summary>
        /// 継承先で実装して下さい。
        /// </summary>
        public abstract void ChangeEnd(DisplayChanger changer);


        public DisplayChangeLogicBase(DisplayBase from, DisplayBase to, IDisplayChangeParameter parameter)
        {
            FromDisplay = from;
            ToDisplay = to;
            // from must be non-null because its GetType() is read here; the payload may be null.
            Parameter = new DisplayChangeParameter(from.GetType(), parameter);
        }

        public DisplayBase FromDisplay { get; protected set; }

        public DisplayBase ToDisplay { get; protected set; }

        public DisplayChangeParameter Parameter { get; protected set; }
    }
}
