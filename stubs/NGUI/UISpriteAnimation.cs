// Stands in for NGUI's UISpriteAnimation: steps the sprite beside it through the atlas sprites whose names start
// with a prefix, at a number of frames per second.
using System.Collections.Generic;
using UnityEngine;

[RequireComponent(typeof(UISprite))]
public class UISpriteAnimation : MonoBehaviour
{
    [SerializeField] protected int mFPS = 30;
    [SerializeField] protected string mPrefix = "";
    [SerializeField] protected bool mLoop = true;
    [SerializeField] protected bool mSnap = true;

    [System.NonSerialized] protected UISprite mSprite;
    [System.NonSerialized] protected float mDelta;
    [System.NonSerialized] protected int mIndex;
    [System.NonSerialized] protected bool mActive = true;
    [System.NonSerialized] protected List<string> mSpriteNames = new List<string>();
    public int frames { get { return mSpriteNames.Count; } }
    public int framesPerSecond { get { return mFPS; } set { mFPS = value; } }
    public string namePrefix { get { return mPrefix; } set { if (mPrefix != value) { mPrefix = value; RebuildSpriteList(); } } }
    public bool loop { get { return mLoop; } set { mLoop = value; } }
    public bool isPlaying { get { return mActive; } }

    protected virtual void Start() { RebuildSpriteList(); }

    protected virtual void Update()
    {
        if (!mActive || mSpriteNames.Count < 2 || !Application.isPlaying || mFPS <= 0) return;
        mDelta += Mathf.Min(1f, Time.deltaTime);
        float rate = 1f / mFPS;
        while (rate < mDelta)
        {
            mDelta = rate > 0f ? mDelta - rate : 0f;
            if (++mIndex >= mSpriteNames.Count)
            {
                mIndex = 0;
                mActive = mLoop;
            }
            if (mActive) SetSprite();
        }
    }

    void SetSprite()
    {
        if (mSprite == null || mIndex < 0 || mIndex >= mSpriteNames.Count) return;
        mSprite.spriteName = mSpriteNames[mIndex];
        if (mSnap) mSprite.MakePixelPerfect();
    }

    /// <summary>Collects the atlas sprite names starting with the prefix, in name order.</summary>
    public void RebuildSpriteList()
    {
        if (mSprite == null) mSprite = GetComponent<UISprite>();
        mSpriteNames.Clear();
        if (mSprite != null && mSprite.atlas != null)
        {
            foreach (UISpriteData s in mSprite.atlas.spriteList)
            {
                if (string.IsNullOrEmpty(mPrefix) || s.name.StartsWith(mPrefix)) mSpriteNames.Add(s.name);
            }
            // This stub sorts the names ordinally, by character code, while NGUI's
            // UISpriteAnimation sorts them with the default culture-aware string comparison, so
            // names that differ in case, digits or punctuation can play in another order.
            mSpriteNames.Sort(string.CompareOrdinal);
        }
    }

    public void Play() { mActive = true; }
    public void Pause() { mActive = false; }

    public void ResetToBeginning()
    {
        mActive = true;
        mIndex = 0;
        SetSprite();
    }
}
