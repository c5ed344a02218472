using UnityEngine;

/// <summary>
/// レベル演出で使う、キャラの情報を管理するクラス
/// </summary>
public class RewardCharacterInfo
{
    /// <summary>
    /// サイズ算出のためのシミュレーション回数
    /// </summary>
    private const int SIMULATE_COUNT = 100;
    /// <summary>
    /// 一回のシミュレーションでの、サイズの中央値
    /// </summary>
    private const int MEDIAN_PER_SIMULATE = 50;
    /// <summary>
    /// シミュレーティングを適用できる振れ幅
    /// </summary>
    private const int SIMULATE_ENABLE_RANGE = 8;
    /// <summary>
    /// シミュレーション一回分のサイズを変えるときに使用する値
    /// </summary>
    private const int SIZE_PER_SIMULATE = 6;

    /// <summary>
    /// 初期化
    /// </summary>
    /// <param name="id">キャラのID</param>
    public RewardCharacterInfo(int id)
    {
        Id = id;
        Size = LotteryCharaSize();
    }

    /// <summary>
    /// キャラのID
    /// </summary>
    public int Id { get; private set; }

    /// <summary>
    /// シミュレーティングによって算出された、キャラのサイズ。これを使って拡大縮小してれば良い
    /// </summary>
    public int Size { get; private set; }


    /// <summary>
    /// サイズ算出
    /// シミュレーティングを中央値に定めたもの
    /// </summary>
    private int LotteryCharaSize()
    {
        // Starts at 100 and subtracts a coin flip 100 times, which gives a binomial result centred
        // on 50.
        int sizeDifSimulate = SIMULATE_COUNT;
        for (int i = 0; i < SIMULATE_COUNT; ++i)
        {
            sizeDifSimulate -= Random.Range(0, 2);
        }

        // -8 ~ 8 にクランプして .Range で使う
        int difSimulate = Mathf.Clamp((MEDIAN_PER_SIMULATE - sizeDifSimulate), -SIMULATE_ENABLE_RANGE, SIMULATE_ENABLE_RANGE);
        // The upper bound of Random.Range for ints is exclusive, so the +1 makes the window
        // symmetric: 26 gives 23 to 29 inclusive.
        int maximum = MEDIAN_PER_SIMULATE + SIZE_PER_SIMULATE * difSimulate + 3 + 1;
        int minimum = MEDIAN_PER_SIMULATE + SIZE_PER_SIMULATE * difSimulate - 3;
        int resultSize = Random.Range(minimum, maximum);

        // The extreme window for 8 spans 95 to 101, so the result is clamped into 1 to 100.
        return Mathf.Clamp(resultSize, 1, SIMULATE_COUNT);
    }
}
