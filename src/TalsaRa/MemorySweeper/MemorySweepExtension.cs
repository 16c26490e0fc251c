/*
 * Extension helpers that drop references held by collections, components and object members. The
 * two clearing helpers call Clear on writable collections and overwrite the elements of arrays,
 * which report read-only through ICollection<T>; other read-only collections are left as they are.
 * DestroyComponents destroys each component or its GameObject, then clears the collection with
 * ClearOrFillNull. DisposeNonPrimitiveTypeFieldAndProperty walks the members found by
 * VisitDeclaredPropertiesAndFields and sets those of non-primitive type to null.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;
using UnityEngine;

namespace TalsaRa.MemorySweeper {
    /// <summary>
    /// Memory sweep extension.
    /// </summary>
    public static class MemorySweepExtension {
        /// <summary>
        /// The class constraint lets array slots be set to null; arrays keep their length and only
        /// lose their references.
        /// </summary>
        public static void ClearOrFillNull<T>(this ICollection<T> collection) where T : class
        {
            if( null != collection )
            {
                if( false == collection.IsReadOnly )
                {
                    // 書き込み可能なコレクション
                    collection.Clear();
                }
                else if( collection.GetType().IsArray )
                {
                    // 書き込んだら死ぬ型（null 書き込み不可能）
                    var array = (T [])collection;
                    var length = array.Length;
                    for( var n = 0; n < length; n++ )
                    {
                        array [n] = null;
                    }
                }
            }
        }

        /// <summary>
        /// For value types the slots become default(T), e.g. an int[] {3, 5} becomes {0, 0};
        /// reference-type slots become null.
        /// </summary>
        public static void ClearOrFillDefault<T>(this ICollection<T> collection)
        {
            if( null != collection )
            {
                if( false == collection.IsReadOnly )
                {
                    // 書き込み可能なコレクション
                    collection.Clear();
                }
                else if( collection.GetType().IsArray )
                {
                    // 書き込んだら死ぬ型（null 書き込み不可能）
                    var array = (T [])collection;
                    var length = array.Length;
                    for( var n = 0; n < length; n++ )
                    {
                        array [n] = default(T);
                    }
                }
            }
        }

        /// <summary>
        /// Every element is destroyed before the collection is cleared, so the collection is not
        /// modified during the foreach.
        /// </summary>
        public static void DestroyComponents<T>(this ICollection<T> objects, bool withAttachingGameObject) where T : Component
        {
            if( null != objects )
            {
                foreach( var o in objects )
                {
                    // destroy や disable ははMonoBehaviourExtendに
                    if( withAttachingGameObject )
                    {
                        o.DestroyGameObjectByComponent();
                    }
                    else
                    {
                        // Only the component is removed and its GameObject stays.
                        UnityEngine.Object.Destroy( o );
                    }
                }

                objects.ClearOrFillNull ();
            }
        }

        /// <summary>
        /// Only writable, non-indexed public properties declared on T are touched, plus declared
        /// fields of any visibility; types that PrimitiveTypeChecker.IsPrimitive accepts are
        /// skipped.
        /// </summary>
        public static void DisposeNonPrimitiveTypeFieldAndProperty<T>(this T obj) where T : class
        {
            obj.VisitDeclaredPropertiesAndFields
            ((instance, property) => {
                // プロパティ情報を走査する
                if( property.CanWrite && property.GetIndexParameters().Length == 0 )
                {
                    // プロパティ型がプリミティブ型ならスルー
                    if( false == PrimitiveTypeChecker.IsPrimitive( property.PropertyType ) )
                    {
                        // プミリティブ型じゃない場合
                        property.SetValue( instance, null, null );
                    }
                }
             },
            (instance, field) => {
                // フィールド情報を走査する
                if( false == PrimitiveTypeChecker.IsPrimitive( field.FieldType ) )
                {
                    field.SetValue( instance, null );
                }
            }
            );
        }

        /// <summary>
        /// Members come from typeof(T), not obj.GetType(), and DeclaredOnly drops inherited ones,
        /// so with T = Base and a Derived object only members declared on Base are visited. Nothing
        /// happens when both callbacks are null.
        /// </summary>
        public static void VisitDeclaredPropertiesAndFields<T>(this T obj, Action<T, PropertyInfo> onVisitProperty, Action<T, FieldInfo> onVisitField) where T : class
        {
            if( null != onVisitField || null != onVisitProperty )
            {
                var type = typeof(T);

                if( null != onVisitProperty )
                {
                    // Properties are limited to public instance members.
                    var properties = type.GetProperties( BindingFlags.Public | BindingFlags.Instance | BindingFlags.DeclaredOnly );
                    var length = properties.Length;
                    for ( var n = 0; n < length; ++n )
                    {
                        onVisitProperty( obj, properties [n] );
                    }
                }

                if( null != onVisitField )
                {
                    // Fields include non-public ones, so private backing data declared on T is
                    // visited too.
                    var fields = type.GetFields( BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Instance | BindingFlags.DeclaredOnly );
                    var length = fields.Length;
                    for( var n = 0; n < length; ++n )
                    {
                        onVisitField (obj, fields [n]);
                    }
                }
            }
        }
	}
}
