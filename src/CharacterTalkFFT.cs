/*
 * Decides whether an AudioSource is currently loud enough to count as talking by taking a
 * 256-point FFT of its current samples. Setup binds the source. UpdateFFT reads samples from the
 * clip data or the played output, windows them, runs a radix-2 butterfly transform, and stores the
 * power of each bin. It sets isTalk when any even-indexed bin exceeds 1.0. Awake must run before
 * UpdateFFT, because it allocates the buffers and the bit-reversal table.
 */
using UnityEngine;

public class CharacterTalkFFT : MonoBehaviour
{
    public AudioSource audioSource { get; private set; }
    public void Setup(AudioSource source)
    {
        audioSource = source;
        if (audioSource == null || audioSource.clip == null)
        {
            return;
        }
        // Clips other than DecompressOnLoad are later sampled after the volume is applied, so a
        // volume of exactly 0 is lifted to 0.0001 before that.
        if (audioSource.clip.loadType != AudioClipLoadType.DecompressOnLoad && audioSource.volume == 0)
        {
            audioSource.volume = 0.0001f;
        }
    }
    /// <summary>
    /// Clears the source, which makes UpdateFFT skip its work and leaves isTalk at its last value.
    /// </summary>
    public void Reset()
    {
        audioSource = null;
    }
    const float THRESHOLD = 1.0f;
    const int SPECTRUM_LENGTH = 256;

    private float[] fftInputRe; //入力実部
    private float[] fftInputIm; //入力虚部
    private float[] fftOutputRe; //出力実部
    private float[] fftOutputIm; //出力虚部
    private int[] bitScrollArray; //ビット反転配列
    private float[] windowArray; //窓関数用配列
    public bool isTalk { get; private set; }

    private FFTWindow fftWindow; //窓関数の種類
    private float[] spectrum;

    private int BitSize
    {
        // Mathf.Log(256, 2) gives 8, which is the number of butterfly stages and the bit width of
        // the reversal table.
        get { return (int)Mathf.Log(SPECTRUM_LENGTH, 2); }
    }

    private int BitArrayDataSize
    {
        get { return 1 << BitSize; }
    }

    // Use this for initialization
    void Awake()
    {
        spectrum = new float[SPECTRUM_LENGTH];
        fftInputRe = new float[SPECTRUM_LENGTH];
        fftInputIm = new float[SPECTRUM_LENGTH];
        fftOutputRe = new float[SPECTRUM_LENGTH];
        fftOutputIm = new float[SPECTRUM_LENGTH];
        bitScrollArray = CreateBitScrollArray();
    }

    public void UpdateFFT()
    {
        if (audioSource != null && audioSource.clip != null)
        {
            AudioFFT(audioSource);

            isTalk = false;
            float threshold = THRESHOLD;
            // Only even bins are tested, and the first power above THRESHOLD ends the scan.
            for (int i = 0; i < SPECTRUM_LENGTH; i += 2)
            {
                if (spectrum[i] > threshold)
                {
                    isTalk = true;
                    break;
                }
            }
        }
    }

    /// <summary>
    /// 音声のFFTを計算する
    /// </summary>
    /// <param name="audioSource">計算に使うAudioSource</param>
    /// <param name="fftWindow">適応する窓関数</param>
    /// <param name="channel">AudioClipのチャンネル</param>
    /// <remarks>計算精度はFFT配列のサイズに依存</remarks>
    private void AudioFFT(AudioSource audioSource, FFTWindow fftWindow = FFTWindow.Hamming, int channel = 0)
    {
        InitializeFFTArray();

        // DecompressOnLoad clips are read at the current playback position through timeSamples.
        // Other clips are read from the live output of the given channel.
        if (audioSource.clip.loadType == AudioClipLoadType.DecompressOnLoad)
        {
            //生のデータ（再生しているやつそのもの) volumeに無関係
            audioSource.clip.GetData(fftInputRe, audioSource.timeSamples);
        }
        else
        {
            //出力後のデータ（一緒に再生してても音割れたりしてるやつなど）
            audioSource.GetOutputData(fftInputRe, channel);
            // 計算が破綻するのでボリューム0.0に対する対処を追加
            float vol = Mathf.Max(audioSource.volume, 0.0001f);
            // Dividing by the volume undoes its scaling: at a volume of 0.5 every sample doubles,
            // so the threshold compares the same level at any volume.
            for (int i = 0; i < SPECTRUM_LENGTH; ++i)
            {
                fftInputRe[i] /= vol;
            }
        }
        FFT(fftWindow);
        for (int i = 0; i < SPECTRUM_LENGTH; i++)
        {
            // FFTの配列は振幅という量だが、 スペクトラムでは 振幅の二乗 (スペクトル密度と呼ばれるもの + 他と比較するため)つかう
            spectrum[i] = fftOutputRe[i] * fftOutputRe[i] + fftOutputIm[i] * fftOutputIm[i];
        }
    }

    /// <summary>
    /// speed fourier transform
    /// 高速フーリエ変換
    /// 計算アルゴリズム : バタフライ演算 / 基数 : 2
    /// </summary>
    /// <param name="fftWindow"></param>
    /// <remarks>
    /// http://www.cgarts.net/column/b_fft/fft_bfly.htm
    /// アドバイス
    /// fftInput précision = float
    /// </remarks>
    private void FFT(FFTWindow fftWindow)
    {
        // Windows the real input in place. The imaginary input is not written after allocation, so
        // it stays zero and the transform is of a real signal.
        fftInputRe = Windowing(fftInputRe, fftWindow);
        int BIT_SIZE = BitSize;
        int ARRAY_SIZE = BitArrayDataSize;

        //ビット反転配列生成
        for (int i = 0; i < ARRAY_SIZE; i++)
        {
            // Copies the input in bit-reversed order, so the butterflies below can work in place
            // and leave the output in natural order.
            fftOutputRe[i] = fftInputRe[bitScrollArray[i]];
            fftOutputIm[i] = fftInputIm[bitScrollArray[i]];
        }

        //バタフライ演算
        for (int stage = 1; stage <= BIT_SIZE; stage++)
        {
            // Stage s merges blocks of 2^(s-1) into blocks of 2^s. At stage 1 the pairs (0,1),
            // (2,3) and so on use the single twiddle 1. At stage 8 the pairs are 128 apart and use
            // 128 twiddles, each once.
            int butterflyDist = 1 << stage; //バタフライ演算を適用する二つの値の距離
            int coreNum = butterflyDist >> 1; //回転因子の数 & バタフライ演算を行う回数
            int coreDist = butterflyDist >> 1; //回転因子を使う配列の要素の距離

            float argPi = Mathf.PI / coreDist;
            float cosCache = 1; //回転因子の実部のキャッシュ
            float sinCache = 0; //回転因子の虚部のキャッシュ
            // The twiddle step is e^(-iπ/coreDist), which is the forward-transform sign. Each core
            // advances the cached twiddle by one step through complex multiplication instead of
            // calling Cos and Sin again.
            float cosPiOverN = Mathf.Cos(argPi); //使用する回転因子
            float sinPiOverN = -Mathf.Sin(argPi); //使用する回転因子

            //回転因子の種類分ループ
            for (int core = 0; core < coreNum; core++)
            {
                //回転因子によって、演算するグループを決定
                int arrayNum = core;
                //そのグループ内でバタフライ演算を適用
                while (arrayNum < ARRAY_SIZE)
                {
                    //バタフライ演算を行う値のインデックス
                    //arrayNum + coreDistがもう一方の値のインデックス
                    int index = arrayNum + coreDist;
                    //バタフライ演算開始
                    float xCoreRe = fftOutputRe[index] * cosCache - fftOutputIm[index] * sinCache;
                    float xCoreIm = fftOutputRe[index] * sinCache + fftOutputIm[index] * cosCache;
                    // With t = twiddle × x[index] computed above, x[index] becomes x[arrayNum] − t
                    // and x[arrayNum] becomes x[arrayNum] + t.
                    fftOutputRe[index] = fftOutputRe[arrayNum] - xCoreRe;
                    fftOutputIm[index] = fftOutputIm[arrayNum] - xCoreIm;
                    fftOutputRe[arrayNum] += xCoreRe;
                    fftOutputIm[arrayNum] += xCoreIm;
                    //バタフライ演算終了
                    //同じ種類の回転因子を使うところまで飛ばす(重要：この式は天才的に上手い！)
                    arrayNum += butterflyDist;
                }
                // Multiplies the cached twiddle (cos + i·sin) by the step, which gives the twiddle
                // for the next core.
                float cosTmp = cosCache * cosPiOverN - sinCache * sinPiOverN;
                float sinTmp = cosCache * sinPiOverN + sinCache * cosPiOverN;
                cosCache = cosTmp;
                sinCache = sinTmp;
            }
        }
    }

    /// <summary>
    /// ビット反転配列を作る
    /// </summary>
    /// <returns></returns>
    /// <remarks>
    /// 要素数2^nの配列の各インデックスをビット反転したインデックスの配列を返すメソッド
    /// </remarks>
    private int[] CreateBitScrollArray()
    {
        // Built by doubling. tmp[0] = 0, and each new block is the previous block plus an offset
        // that halves each round. For 256 entries this gives tmp[1] = 128, tmp[2..3] = 64 and 192,
        // and tmp[4..7] = 32, 160, 96 and 224, which are the 8-bit reversals of 1 through 7.
        int datasize = BitArrayDataSize;
        //格納用配列
        int[] tmp = new int[datasize];

        //元々の配列の中央のインデックス
        int butterflyDist = datasize >> 1;

        //要素数1の時のインデックス
        int index = 0;
        tmp[index] = 0;

        //i = 現在の要素数
        for (int i = 1; i < datasize; i <<= 1)
        {
            for (int arrayNum = 0; arrayNum < i; arrayNum++)
            {
                tmp[arrayNum + i] = tmp[arrayNum] + butterflyDist;
            }
            //次の要素数ではインデックスの増加量が2倍になる
            butterflyDist >>= 1;
        }

        return tmp;
    }

    /// <summary>
    /// 与えられた配列に窓関数を適用する
    /// </summary>
    /// <param name="data"></param>
    /// <param name="fftWindow"></param>
    /// <returns></returns>
    private float[] Windowing(float[] data, FFTWindow fftWindow)
    {
        // Window coefficients are cached. They are rebuilt only when none exist yet or when the
        // requested type differs from the cached one.
        if (windowArray == null || this.fftWindow != fftWindow)
        {
            CreateWindowArray(fftWindow);
        }
        int length = data.Length;

        for (int i = 0; i < length; i++)
        {
            // Multiplies in place, so the returned array is the same one that was passed in.
            data[i] *= windowArray[i];
        }
        return data;
    }

    /// <summary>
    /// 窓関数を作る
    /// </summary>
    /// <param name="fftWindow">窓関数の種類</param>
    /// <remarks>
    /// 参照 :: http://en.wikipedia.org/wiki/Window_function#A_list_of_window_functions
    /// </remarks>
    private void CreateWindowArray(FFTWindow fftWindow)
    {
        this.fftWindow = fftWindow;
        int arraySize = SPECTRUM_LENGTH;
        windowArray = new float[arraySize];
        switch (fftWindow)
        {
            case FFTWindow.Hamming:
                for (int i = 0; i < arraySize; i++)
                {
                    // Hamming weights run from 0.08 at both ends to nearly 1 in the middle, which
                    // tapers the edges of the block.
                    windowArray[i] = 0.54f - 0.46f * Mathf.Cos(2 * Mathf.PI * i / (arraySize - 1));
                }
                break;
            case FFTWindow.Hanning:
                for (int i = 0; i < arraySize; i++)
                {
                    windowArray[i] = 0.5f - 0.5f * Mathf.Cos(2 * Mathf.PI * i / (arraySize - 1));
                }
                break;
            case FFTWindow.Blackman:
                for (int i = 0; i < arraySize; i++)
                {
                    windowArray[i] = 0.42f - 0.5f * Mathf.Cos(2 * Mathf.PI * i / (arraySize - 1)) + 0.08f * Mathf.Cos(4 * Mathf.PI * i / (arraySize - 1));
                }
                break;

            case FFTWindow.BlackmanHarris:
                for (int i = 0; i < arraySize; i++)
                {
                    windowArray[i] = 0.35875f - 0.48829f * Mathf.Cos(2 * Mathf.PI * i / (arraySize - 1)) + 0.14128f * Mathf.Cos(4 * Mathf.PI * i / (arraySize - 1)) - 0.01168f * Mathf.Cos(6 * Mathf.PI * i / (arraySize - 1));
                }
                break;

            case FFTWindow.Rectangular:
                for (int i = 0; i < arraySize; i++)
                {
                    windowArray[i] = 1;
                }
                break;
            case FFTWindow.Triangle:
                for (int i = 0; i < arraySize; i++)
                {
                    windowArray[i] = 1 - Mathf.Abs(arraySize - 1 - 0.5f);
                }
                break;
        }
    }

    /// <summary>
    /// 配列の初期計算
    /// </summary>
    private void InitializeFFTArray()
    {
        // Clears the output arrays before each transform; the real input is then filled by the
        // sample read.
        for (int i = 0; i < SPECTRUM_LENGTH; i++)
        {
            //入力実部・虚部
            fftInputRe[i] = 0;
            fftInputRe[i] = 0;
            //出力実部・虚部
            fftOutputRe[i] = 0;
            fftOutputIm[i] = 0;
        }
    }
}
