/*
 * Holds one saved account (name, login, password, level, race and timestamp) and turns it into one
 * line whose six fields are separated by the U+0001 character, or fills itself back in from such a
 * line.
 */
using System;
using System.Text;

[Serializable]
public class Account : SavedData
{
    public Account()
    {
    }

    public string Name { get; set; }

    public string Login { get; set; }

    public string Password { get; set; }

    public int Level { get; set; }

    public int Race { get; set; }

    public long Timestamp { get; set; }

    public override string ToString()
    {
        StringBuilder builder = new StringBuilder(777);
        builder.Append(Name);
        builder.Append('\u0001').Append(Login);
        builder.Append('\u0001').Append(Password);
        builder.Append('\u0001').Append(Level);
        builder.Append('\u0001').Append(Race);
        builder.Append('\u0001').Append(Timestamp);
        return builder.ToString();
    }

    /// <summary>
    /// Reads the fields in the same order ToString writes them, so the two must change together. An
    /// input with fewer than six parts throws IndexOutOfRangeException, and a non-numeric level,
    /// race or timestamp throws FormatException.
    /// </summary>
    public override void setFromString(string str)
    {
        string[] array = stringToArray(str);
        int index = -1;

        Name = array[++index];
        Login = array[++index];
        Password = array[++index];
        Level = int.Parse(array[++index]);
        Race = int.Parse(array[++index]);
        Timestamp = long.Parse(array[++index]);
    }
}
