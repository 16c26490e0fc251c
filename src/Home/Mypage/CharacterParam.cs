/*
 * Pairs a character identifier with a flag marking that character as the center.
 */
using System.IO.Compression;
using JsonFx.Json;
using UnityEngine;

namespace Home.Mypage
{
    public class CharacterParam
    {
        public string characterId;
        public bool isCenter;

        /// <summary>
        /// isCenter keeps its default of false until assigned directly.
        /// </summary>
        public CharacterParam(string characterId)
        {
            this.characterId = characterId;
        }
    }
}
