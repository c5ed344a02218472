/// <summary>
/// 図鑑の1キャラ分の情報(user/getbookinfo)
/// </summary>
public class UserCollectionData
{
    public int m_chara_id;
    /// <summary>
    /// NodeController reads this entry by character ID and shows chara_stock as the owned count in
    /// the details modal.
    /// </summary>
    public int chara_stock;
    public bool check_flag;
    public int max_size;
    public int min_size;

    public UserCollectionData(int m_chara_id, int chara_stock, bool check_flag, int max_size, int min_size)
    {
        this.m_chara_id = m_chara_id;
        this.chara_stock = chara_stock;
        this.check_flag = check_flag;
        this.max_size = max_size;
        this.min_size = min_size;
    }
}
