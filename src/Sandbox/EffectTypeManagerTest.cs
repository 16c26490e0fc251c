/*
 * Logs every AttachEffectType value at startup and passes each value other than NONE to
 * EffectTypeManager.TryConvertEffectEnumToSystemType.
 */
using System;
using System.Collections.Generic;
using TalsaRa;
using Game.AttachEffect;
using UnityEngine;

namespace Sandbox
{
    public class EffectTypeManagerTest : MonoBehaviourExtend
    {
        void Start()
        {
            this._EnumToSystemType();
        }

        void _EnumToSystemType()
        {
            // The cast to AttachEffectType[] holds because Enum.GetValues returns an array of the
            // enum's own type.
            var attachEffectTypes = (AttachEffectType[]) Enum.GetValues(typeof(AttachEffectType));

            foreach (var attachType in attachEffectTypes)
            {
                Debug.Log("type : " + attachType.ToString());

                // NONE is logged but not converted.
                if (attachType == AttachEffectType.NONE)
                {
                    continue;
                }

                Type systemType;
                EffectTypeManager.TryConvertEffectEnumToSystemType(attachType, out systemType);
            }
        }

        /// <summary>
        /// Collects the non-abstract subclasses of AttachEffectBase along with a set of every
        /// AttachEffectType name.
        /// </summary>
        void _SystemTypeToEnum()
        {
            var systemTypes = DebugUtil.ReflectionHelper.FindSubClasses(typeof(AttachEffectBase), (type) => !type.IsAbstract);
            var attachTypeNameHashSet = new HashSet<string>(Enum.GetNames(typeof(AttachEffectType)));

            foreach (var systemType in systemTypes)
            {
            }
        }

    }
}
