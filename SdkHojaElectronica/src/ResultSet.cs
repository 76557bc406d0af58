/*
 * Declares a cursor over tabular rows that reads values by column index or name and reports column
 * count and names.
 */
namespace SdkHojaElectronica
{
    public interface ResultSet
    {
        bool next();
        object getObject(int aColumna);
        string getString(string aNombreColumna);
        string getString(int aColumna);
        int getColumnCount();
        string getColumnName(int aColumn);
        byte[] getBytes(string aNombreColumna);
        void close();
    }
}
