/*
 * Keeps one shared list of saved accounts and a linked email, and stores them on disk through the
 * nested AccountsData. On Awake the first instance loads from the newest file that exists: the
 * three-part text file (index, email, accounts), the older text file (index, accounts), or the
 * oldest binary file, which is read through a binder that limits the allowed types. The static
 * methods work on that shared instance, keep the list sorted newest timestamp first, and rewrite
 * the newest file after each change. They dereference instance, so Awake must have run before any
 * of them is called.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Runtime.Serialization;
using System.Runtime.Serialization.Formatters.Binary;
using System.Text;
using UnityEngine;

class AccountManager : MonoBehaviour
{
    /// <summary>
    /// Holds what is written to disk: ToString produces the text, serialize saves it, and each
    /// deserialize method parses one of the two text layouts. setFromString is not supported and
    /// throws.
    /// </summary>
    [Serializable]
    private class AccountsData : SavedData
    {
        public AccountsData()
        {
        }

        public List<Account> Accounts { get; set; }

        public int DefaultAccountIndex { get; set; }

        public string Email { get; set; }

        public void serialize(string shortFileName)
        {
            saveToFile(ToString(), shortFileName);
        }

        /// <summary>
        /// Parses the older layout. The first value is the default index and each later value is
        /// one Account line; Email is not set here and stays null. If the file can't be read, the
        /// error is logged and Accounts stays null, so load falls back to an empty list.
        /// </summary>
        public void deserialize(string shortFileName)
        {
            string[] values = readFromFile(shortFileName);

            if (values != null)
            {
                int ind = 0;
                List<Account> list = new List<Account>(7);
                foreach (string val in values)
                {
                    if (ind++ == 0)
                    {
                        DefaultAccountIndex = Int32.Parse(val);
                    }
                    else
                    {
                        Account account = new Account();
                        account.setFromString(val);
                        list.Add(account);
                    }
                }
                Accounts = list;
            }
            else
            {
                Debug.LogError("Can't read file: " + shortFileName);
            }
        }

        /// <summary>
        /// Parses the current layout: value 0 is the index, value 1 is the email, and the rest are
        /// accounts. StringSplitOptions.None is asked for because ToString writes an empty line for
        /// a null email; if that empty entry were dropped, the first account would be read as the
        /// email.
        /// </summary>
        public void deserialize2(string shortFileName)
        {
            string[] values = readFromFile(shortFileName, StringSplitOptions.None);

            if (values != null)
            {
                int line = 0;
                List<Account> list = new List<Account>(7);
                foreach (string val in values)
                {
                    if (line == 0)
                    {
                        DefaultAccountIndex = Int32.Parse(val);
                    }
                    else if (line == 1)
                    {
                        Email = val;
                    }
                    else
                    {
                        Account account = new Account();
                        account.setFromString(val);
                        list.Add(account);
                    }
                    line++;
                }
                Accounts = list;
            }
            else
            {
                Debug.LogError("Can't read file: " + shortFileName);
            }
        }

        public override void setFromString(string str)
        {
            throw new NotSupportedException();
        }

        public override string ToString()
        {
            StringBuilder builder = new StringBuilder(777);
            builder.Append(DefaultAccountIndex);
            // A null email is written as an empty line so that the email always sits in the second
            // position.
            builder.Append('\n').Append(Email == null ? String.Empty : Email);
            if (Accounts != null)
            {
                builder.Append('\n').Append(listToString(Accounts));
            }
            return builder.ToString();
        }
    }

    /// <summary>
    /// Lets BinaryFormatter create only AccountsData, Account, List&lt;Account&gt; and Account[];
    /// any other type throws SerializationException, which load catches and logs.
    /// </summary>
    sealed class AccountsDataBinder : SerializationBinder
    {
        public override Type BindToType(string assemblyName, string typeName)
        {
            Type type = Type.GetType(typeName + ", " + assemblyName);
            if (type == typeof(AccountsData) || type == typeof(Account) || type == typeof(List<Account>) || type == typeof(Account[]))
            {
                return type;
            }
            throw new SerializationException("Unexpected type: " + typeName);
        }
    }

    /// <summary>
    /// load tries these files newest first: fileName2, then fileName, then oldFileName. save only
    /// ever writes fileName2.
    /// </summary>
    const string fileName2 = "accounts.dat2";
    const string fileName = "accounts.dat1";
    const string oldFileName = "accounts.dat";

    static AccountManager instance;

    string email;
    List<Account> accounts = new List<Account>();

    public static AccountManager Instance
    {
        get { return instance; }
    }

    /// <summary>
    /// Only the first instance becomes the singleton and loads the data. Any later one destroys
    /// just this component, not its GameObject.
    /// </summary>
    void Awake()
    {
        if (instance == null)
        {
            instance = this;
            accounts = new List<Account>();
            load();
        }
        else
        {
            Destroy(this);
        }
    }

    public bool AccountButtonEnabled { get; set; }

    public PacketEmailPinState.State PinState { get; set; }

    public string getEmail()
    {
        return email;
    }

    /// <summary>
    /// Always writes the newest layout with a default index of 0. The default account is simply the
    /// first entry of the list, which is kept sorted.
    /// </summary>
    void save()
    {
        var aData = new AccountsData();
        aData.Accounts = accounts;
        aData.DefaultAccountIndex = 0;
        aData.Email = email;
        aData.serialize(fileName2);
    }

    /// <summary>
    /// Only the first existing file is read. Data from an older file is written in the newest
    /// layout only when save next runs.
    /// </summary>
    void load()
    {
        AccountsData aData = null;

        if (File.Exists(SavedData.getFullFileName(fileName2)))
        {
            aData = new AccountsData();
            aData.deserialize2(fileName2);
        }
        else if (File.Exists(SavedData.getFullFileName(fileName)))
        {
            aData = new AccountsData();
            aData.deserialize(fileName);
        }
        else if (File.Exists(SavedData.getFullFileName(oldFileName)))
        {
            BinaryFormatter formatter = new BinaryFormatter();
            formatter.Binder = new AccountsDataBinder();
            FileStream stream = File.Open(SavedData.getFullFileName(oldFileName), FileMode.Open);
            try
            {
                aData = (AccountsData)formatter.Deserialize(stream);
            }
            catch (Exception ex)
            {
                Debug.LogException(ex);
            }
            stream.Close();
        }

        // If nothing was read, Accounts is null, or binary deserialization failed, the list
        // becomes empty and email keeps its current value.
        if (aData != null && aData.Accounts != null)
        {
            accounts = aData.Accounts;
            email = aData.Email;
        }
        else
        {
            accounts = new List<Account>();
        }
    }

    /// <summary>
    /// Replaces the first stored account that has the same login (an exact, case-sensitive match)
    /// with the given one, re-sorts, and saves. Returns true only if no account with that login
    /// existed before.
    /// </summary>
    public static bool saveAccount(Account account)
    {
        bool newAccount = true;
        List<Account> list = instance.accounts;

        for (int i = 0; i < list.Count; ++i)
        {
            if (String.Equals(list[i].Login, account.Login))
            {
                list.RemoveAt(i);
                newAccount = false;
                break;
            }
        }

        list.Add(account);
        list.Sort(timestampComparision);

        instance.save();
        return newAccount;
    }

    public static List<Account> getAccounts()
    {
        return instance.accounts;
    }

    /// <summary>
    /// Compares in reverse order, so the larger timestamp comes first: an account with timestamp
    /// 200 sorts before one with 100.
    /// </summary>
    static int timestampComparision(Account account1, Account account2)
    {
        return account2.Timestamp.CompareTo(account1.Timestamp);
    }

    /// <summary>
    /// Index 0 is the account with the newest timestamp, because every change re-sorts the list.
    /// Returns null when the list is empty.
    /// </summary>
    public static Account getDefaultAccount()
    {
        if (instance.accounts.Count > 0)
        {
            return instance.accounts[0];
        }

        return null;
    }

    /// <summary>
    /// Clears the list and deletes all three files; the email stays set in memory.
    /// </summary>
    public static void removeAccounts()
    {
        instance.accounts.Clear();
        File.Delete(SavedData.getFullFileName(fileName2));
        File.Delete(SavedData.getFullFileName(fileName));
        File.Delete(SavedData.getFullFileName(oldFileName));
    }

    /// <summary>
    /// Sorts the caller's list in place and keeps that same list object, so later calls to
    /// saveAccount change the caller's list as well.
    /// </summary>
    public static void saveGlobalAccount(string email, List<Account> accounts)
    {
        accounts.Sort(timestampComparision);
        instance.accounts = accounts;
        instance.email = email;
        instance.save();
    }

    public static bool isLinked()
    {
        return !String.IsNullOrEmpty(instance.email);
    }
}
