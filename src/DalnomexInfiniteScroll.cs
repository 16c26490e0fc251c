/*
 * Infinite scroll over any component, with its cell size set in the Inspector.
 */
using UnityEngine;

public class DalnomexInfiniteScroll : AbstInfiniteScroll<Component>
{
    [SerializeField]
    float _cellSize;

    protected override float cellSize { get{ return _cellSize; } }
}
