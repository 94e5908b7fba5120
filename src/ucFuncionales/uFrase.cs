/*
 * Pairs a phrase id with its translated text; uDiccionario keeps a list of these for each
 * language, and Traducir matches on IdFrase.
 */
namespace xCore.ucFuncionales
{
  internal class uFrase
  {
    public uFrase(string idFrase_, string value_)
    {
      this._idFrase = idFrase_;
      this._value = value_;
    }
    public string IdFrase
    {
      get
      {
        return this._idFrase;
      }
      set
      {
        this._idFrase = value;
      }
    }
    public string Value
    {
      get
      {
        return this._value;
      }
      set
      {
        this._value = value;
      }
    }
    private string _idFrase;
    private string _value;
  }
}
