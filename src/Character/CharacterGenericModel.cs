/*
 * Declares an empty MonoBehaviour with no fields or behaviour of its own.
 */
using UnityEngine;

namespace Character
{
	public class CharacterGenericModel : MonoBehaviour
	{

	}
}
