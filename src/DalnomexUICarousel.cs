/*
 * Builds a row of dot sprites from a prefab and highlights one of them. Init must run before
 * MoveIndex or UpdateColor. Init creates the dots through Create, dims every dot except the one at
 * initialIndex, and records that index. MoveIndex then dims the recorded dot and brightens the new
 * one. UpdateColor recolors every dot and keeps each dot's alpha.
 */
using UnityEngine;
using System.Collections.Generic;

public class DalnomexUICarousel : TalsaRa.MonoBehaviourExtend {
	public enum DotColor {
		WHITE,
		BLUE,
	}
	public enum Alignment {
		LEFT = 0,
		CENTER = -10,
		/// <summary>
		/// Create uses this value as a per-dot offset with dots 20 apart. -10 centers the row on
		/// the object, and -20 places the last dot at zero.
		/// </summary>
		RIGHT = (int)CAROUSEL_POSITION * -1,
	}

	private readonly Color32 DOT_WHITE = new Color32 ( 255, 255, 255, 255 );
	private readonly Color32 DOT_BLUE = new Color32 ( 57, 179, 216, 255 );

	private const float CAROUSEL_POSITION = 20;		//表示位置左合わせ
	private const float ENABLE_ALPHA = 1.0f;
	private const float DISABLE_ALPHA = 0.6f;
  
	[SerializeField]
	private DotColor _dotColor;

	[SerializeField]
	private Alignment _alignment = Alignment.CENTER;

	[SerializeField]
	private UISprite _carouselPrefab;

	public bool initialized { get; private set; }

	private List<UISprite> _carousel;

	private int _currentIndex;

	public void Init(int carouselNum, int initialIndex = 0) {
		Create(carouselNum);
     
		//選択中以外のCarouselを薄い色で描画
		for (int i = 0; i < _carousel.Count; i++) {
      _carousel[i].alpha = (i == initialIndex) ? ENABLE_ALPHA : DISABLE_ALPHA;
    }
    
    _currentIndex = initialIndex;

    initialized = true;
  }

	public void MoveIndex(int index) {
    _carousel[_currentIndex].alpha = DISABLE_ALPHA;
    _carousel[index].alpha = ENABLE_ALPHA;

    _currentIndex = index;
  }

	public void UpdateColor(DotColor c) {
		foreach ( var controll in _carousel ) {
			float alpha = controll.alpha;
			// Setting color overwrites alpha, so the saved alpha is put back to keep the selected
			// and dimmed states.
			controll.color = GetDotColor ( c );
			controll.alpha = alpha;
		}
	}

  /// <summary>
  /// If the component is already initialized with the same count, the existing dots are kept.
  /// Otherwise each old entry is destroyed and num new ones are built.
  /// </summary>
  private void Create(int num) {
		//初期化済であれば、掃除する
		if ( initialized ) {
			//大事な情報は保っておく
			if ( _carousel.Count == num ) {
				return;
			}
			else {
				foreach ( var value in _carousel ) {
					Destroy ( value );
				}
			}
		}

		_carousel = new List<UISprite>();
    for (int i = 0; i < num; i++) {
			UISprite control = GameObject.Instantiate(_carouselPrefab);
			control.color = GetDotColor ( _dotColor );

      AddChildWithLocalTransform(control.gameObject, gameObject);
      
			// Example with num 3: CENTER gives -20, 0, 20; RIGHT gives -40, -20, 0; LEFT gives 0,
			// 20, 40.
			float x = (int)_alignment * ( num - 1 ) + CAROUSEL_POSITION * i;
			control.transform.localPosition = new Vector3(x, 0, 0);

      _carousel.Add(control);
    }
  }

	private Color32 GetDotColor( DotColor c ) {

		switch ( c ) {
		case DotColor.WHITE:
			return DOT_WHITE;
		case DotColor.BLUE:
			return DOT_BLUE;
		default:
			//不正な値が指定されているので、致し方なく白色で返します
			return DOT_WHITE;
		}
	}
}
