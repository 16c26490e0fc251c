/*
 * Shows a looping banner carousel whose images load asynchronously. LoadBanners resets everything,
 * records a click handler per banner index, starts one image load per banner and builds cells
 * whose content comes from _bannerParams through the base class's createEnd and onMoveEndCell
 * callbacks. Scrolling stays disabled until every load has finished; then cells are refreshed and
 * auto scroll starts. A generation counter makes loads from an earlier LoadBanners call discard
 * their texture, and the optional icon row highlights the centered banner.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System;

[Serializable]
public class BannerInfiniteScroll : AbstInfiniteScroll<Banner>
{
    [SerializeField]
    Vector2 _bannerSize;
    [SerializeField]
    Transform _bannerRoot;
    [SerializeField]
    Banner _bannerPref;
    [SerializeField]
    CarouselIcon _bannerCarouselPrefab;
    [SerializeField]
    UIGrid _carouselContainer;

    // バナーセル生成情報
    Dictionary<int, BannerParam> _bannerParams = new Dictionary<int, BannerParam>();

    /// <summary>
    /// Banner width is the step the base class recycles by.
    /// </summary>
    protected override float cellSize { get{ return _bannerSize.x; } }

    List<CarouselIcon> _bannerCarouselList = new List<CarouselIcon>();

    int _currentBannerIndex;

    /// <summary>
    /// Kept so OnDisable can stop loads still running.
    /// </summary>
    List<Coroutine> _bannerLoadCors;

    // 読込世代（LoadBanners毎に更新）
    int _loadGeneration;

    public Transform BannerRoot { get { return _bannerRoot; } }

    // 使用バナーセット情報
    public class BannerSetting {
        public BannerSetting(string imagePath, Action<int> onClick = null)
        {
            this.imagePath = imagePath;
            this.onClick = onClick;
        }

        public string imagePath { get; private set; }
        public Action<int> onClick { get; private set; }
    }

    // バナーのセルに渡すパラメータ
    class BannerParam
    {
        public BannerParam(Action<int> onClick)
        {
            this.onClick = onClick;
        }

        public Action<int> onClick { get; private set; }
        /// <summary>
        /// Null until its load finishes; cells built earlier show no image until UpdateBannerImage
        /// refreshes them.
        /// </summary>
        public Texture2D texture;
    }


    /// <summary>
    /// Stops pending loads and tween state but keeps cells, textures and parameters.
    /// </summary>
    void OnDisable()
    {
        if (_bannerLoadCors != null) {
            foreach( var y in _bannerLoadCors) {
                if (y != null) {
                    StopCoroutine(y);
                }
            }
            _bannerLoadCors.Clear();
        }
        RestParams();
    }

    public void ResetBanner() {
        _ClearBanners();
        Reset();
    }

    public void LoadBanners(List<BannerSetting> bannerParamList)
    {
        // Bumped before the reset so loads from an earlier call see a different generation and
        // drop their results.
        _loadGeneration++;
        ResetBanner();

        // 通信中は画面から干渉させない
        ScrollSetEnable(false);

        _bannerLoadCors = new List<Coroutine>();

        int loadCount = 0;
        int loadFinishedCount = 0;
        for (int i = 0; i < bannerParamList.Count; i++)
        {
            var p = bannerParamList[i];
            // Keys are list positions 0 to Count-1, matching the element indices the base class
            // assigns to cells.
            _bannerParams.Add(i, new BannerParam(p.onClick));
            //先頭バナーはすぐに取得
            if (i == 0)
            {
                // The first banner refreshes cells as soon as it arrives; the others wait for all
                // loads. The lambdas capture loadCount, so they compare against the count the loop
                // reached, not the value when they were made.
                _bannerLoadCors.Add(StartCoroutine(_LoadImage(i, p.imagePath, () => {
                    loadFinishedCount++;
                    UpdateBannerImage(loadCount);
                    // 先頭バナーでは読込完了したらスクロールバーを有効にする
                    if (loadFinishedCount >= loadCount)
                    {
                        ScrollSetEnable(true);
                        StartAutoScroll();
                    }
                })));
            }
            else
            {
                _bannerLoadCors.Add(StartCoroutine(_LoadImage(i, p.imagePath, () => {
                    loadFinishedCount++;
                    // Once all loads report back, scrolling is enabled (only with two or more
                    // banners) and auto scroll begins.
                    if (loadFinishedCount >= loadCount)
                    {
                        UpdateBannerImage(loadCount);
                        ScrollSetEnable(true);
                        StartAutoScroll();
                    }
                })));
            }
            loadCount++;
        }


        // Cells get image and click handler from _ChangeBannerImage when created and again
        // whenever recycled.
        CreateCells(bannerParamList.Count, _bannerPref, _ChangeBannerImage);
        //　中央にきたバナーへの処理
        onChangeCenter = _UpdateBannerIndex;

        //　移動しきったバナーへの処理
        onMoveEndCell = _ChangeBannerImage;

        // 現在のバナー位置を初期化
        _currentBannerIndex = 0;

        if (_bannerCarouselPrefab != null && _carouselContainer != null)
        {
            _CreateBannerCarousel();
        }
    }

    /// <summary>
    /// Textures are owned here and destroyed at once, before the parameters referencing them are
    /// dropped.
    /// </summary>
    void _ClearBanners() {
        foreach (var p in _bannerParams.Values) {
            DestroyImmediate(p.texture);
        }
        _bannerParams.Clear();
    }

    void _UpdateBannerIndex(ScrollCellParam param){
        if (param != null) {
            _currentBannerIndex = param.index;

            _UpdateCarousel();
        }
    }

    /// <summary>
    /// Texture and click handler are looked up by the cell's current element index.
    /// </summary>
    void _ChangeBannerImage(ScrollCellParam param){
        if (param != null) {
            var cell = param.component;
            if (cell != null) {
                cell.SetParam(param.index, _bannerParams[param.index].texture, (int)_bannerSize.x, (int)_bannerSize.y, _bannerParams[param.index].onClick);
            }
        }
    }

    /// <summary>
    /// バナーカルーセル生成
    /// </summary>
    void _CreateBannerCarousel()
    {
        //　バナーが更新されたら、古いものを削除する
        if (_bannerCarouselList.Count > 0)
        {
            foreach (var c in _bannerCarouselList)
            {
                Destroy(c.gameObject);
            }
            _bannerCarouselList.Clear();
        }


        // One gray icon per banner; _UpdateCarousel whitens the one for _currentBannerIndex, which
        // LoadBanners has just set to 0.
        for (int i = 0; i < _bannerParams.Count; i++)
        {
            var prefab = Instantiate(_bannerCarouselPrefab);
            prefab.transform.SetParent(_carouselContainer.transform, false);

            // はじめは全部グレー
            prefab.SetActive(false);

            _bannerCarouselList.Add(prefab);
        }

        // カルーセル１つ目をアクティブにする
        _UpdateCarousel();

        // MAXバナー数で初回生成し、そのあと調整
        _carouselContainer.repositionNow = true;
    }

    /// <summary>
    /// カルーセルの表示切替
    /// </summary>
    void _UpdateCarousel()
    {
        // At most one icon is white; all stay gray when the index is out of range.
        for (int i = 0; i < _bannerCarouselList.Count; i++)
            _bannerCarouselList[i].SetActive(i == _currentBannerIndex);
    }


    IEnumerator _LoadImage(int index, string imageURL, Action loadEndProcess = null)
    {
        // Example: a load started under generation 1 that finishes after another LoadBanners call
        // (generation 2) destroys its texture instead of storing it, and its completion callback
        // never runs.
        int generation = _loadGeneration;
        yield return StartCoroutine(DalnomexBannerUtility.LoadImage(imageURL, (texture, success) => 
        {
            if (generation != _loadGeneration) {
                if (texture != null) {
                    DestroyImmediate(texture);
                }
                return;
            }
            _bannerParams[index].texture = texture;
        }));

        if (generation != _loadGeneration) {
            yield break;
        }

        if (loadEndProcess != null) {
            loadEndProcess();
        }
    }
}
