/*
 * Holds the state that the search form's load, query and row-gathering handlers share.
 */
namespace DatabaseSearch {
  using System.Windows.Forms;
  using EvreRex;
  using EvreRex.SearchBox;
  using EvreRex.TransparentControls;
  using System.Data.SqlServerCe;

  public partial class SearchForm {
    #region Fields 

    /// <summary>
    /// -1 means no row of the current reader has been read yet.
    /// </summary>
    private int m_OldIndex;
    private string m_sPath;
    private SqlCeConnection m_Connection;
    private SqlCeDataReader m_Reader;

    #endregion
  }
}
