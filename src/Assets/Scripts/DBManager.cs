/*
 * Persists a single player's save data to a local SQLite file through Mono.Data.Sqlite: the player
 * row, owned dragons, four upgrade tables, gems and met conditions. The instance handlers are
 * attached to EventManager events in OnEnable and detached in OnDisable, so other code triggers
 * writes by raising those events. The public static methods can be called directly, and
 * ReturnPlayer rebuilds a whole PlayerDefinition from every table. No connection is shared between
 * calls: each method opens its own SqliteConnection from the static connectionString, runs its
 * statements and closes it, so Start must have run before any query.
 */
using System; 
using System.Collections.Generic; 
using UnityEngine; 
using Mono.Data.Sqlite; 
using System.Data; 
using Dragons.Definitions;

public class DBManager : MonoBehaviour 
{

    /// <summary>
    /// Built in Start from the app's persistent data folder, so it stays empty until that runs;
    /// every static and instance query opens its connection from this value.
    /// </summary>
    public static string connectionString = string.Empty;
    public static IDbConnection dbcon;

    /// <summary>
    /// Only OpenConnection sets this flag; no method in this class reads it before querying.
    /// </summary>
    public static bool isOpen = false;

	// Use this for initialization
	void Start() {
        // The database file is named "Player" inside Application.persistentDataPath, which keeps
        // it across app restarts; the "URI=file:" prefix is the Mono SQLite connection-string form
        // for a file path.
        connectionString = "URI=file:" + Application.persistentDataPath + "/Player";
        // Keeps this object, and with it the event subscriptions made in OnEnable, alive across
        // scene loads.
        DontDestroyOnLoad(gameObject);
	}

    /// <summary>
    /// Each db_ event is bound to the handler that writes the matching change; OnDisable must
    /// remove exactly the same set, or a disabled or destroyed instance would still receive events.
    /// </summary>
    void OnEnable()
    {
        EventManager.db_newPlayerEvent += mergeNewPlayer;
        EventManager.db_keyInvEvent += updateKeyData;
        EventManager.db_resetUpgradeEvent += resetUpgradeData;
        EventManager.db_resetDragonEvent += resetDragonData;
        EventManager.db_resetPlayerEvent += resetPlayerData;
        EventManager.db_resetGemsEvent += resetGems;
        EventManager.db_resetUGEvent += resetClickValueUG;
        EventManager.db_resetClickEvent += resetClickValue;
        EventManager.db_addUpgradeEvent += addUpgrade;
        EventManager.db_updateGPSEvent += updateDragonGPS;
        EventManager.db_updateClickRateEvent += updateGemClickRate;
        EventManager.db_addDragonEvent += addDragon;
        EventManager.db_setDragonEvent += setCurrentDragon;
        EventManager.db_addConEvent += addMetConditions;
    }

    /// <summary>
    /// Mirrors OnEnable handler for handler; when adding a new event subscription, add its removal
    /// here as well.
    /// </summary>
    void OnDisable()
    {
        EventManager.db_newPlayerEvent -= mergeNewPlayer;
        EventManager.db_keyInvEvent -= updateKeyData;
        EventManager.db_resetUpgradeEvent -= resetUpgradeData;
        EventManager.db_resetDragonEvent -= resetDragonData;
        EventManager.db_resetPlayerEvent -= resetPlayerData;
        EventManager.db_resetGemsEvent -= resetGems;
        EventManager.db_resetUGEvent -= resetClickValueUG;
        EventManager.db_resetClickEvent -= resetClickValue;
        EventManager.db_addUpgradeEvent -= addUpgrade;
        EventManager.db_updateGPSEvent -= updateDragonGPS;
        EventManager.db_updateClickRateEvent -= updateGemClickRate;
        EventManager.db_addDragonEvent -= addDragon;
        EventManager.db_setDragonEvent -= setCurrentDragon;
        EventManager.db_addConEvent -= addMetConditions;
    }

    /// <summary>
    /// Only flips the isOpen flag; it opens no database connection, since every method builds and
    /// closes its own.
    /// </summary>
    public static void OpenConnection()
    {
        if (!isOpen)
        {
            isOpen = true;
        }
    }

    /// <summary>
    /// Strips single quotes from text before it is stored; addDragon applies it to Name and
    /// description only, so a name like "Dragon's Fire" is saved as "Dragons Fire".
    /// </summary>
    public static string Scrub(string s)
    {
        return s.Replace("'", string.Empty);
    }

    #region Player Methods
    /// <summary>
    /// Used to merge in new player or copy values over
    /// </summary>
    /// <param name="p"></param>
    /// <param name="copyto"></param>
    private void mergeNewPlayer(PlayerDefinition p, bool copyto)
    {
        // found and foundid come from the first row of CorePlayerDefinition; the table is treated
        // as holding at most one player, and the insert below runs only when it is empty.
        bool found = false;
        int foundid = 0;
        // Captured before the copy step because addDragon sets CurrentDragon to each dragon it
        // adds; the saved value is written back at the end so the player's chosen dragon wins.
        int cDragon = p.CurrentDragon;
            using (IDbConnection dbconn = new SqliteConnection(connectionString))
            {
                dbconn.Open();
                IDbCommand dbcmd = dbconn.CreateCommand();
                dbcmd.CommandText = "SELECT * from CorePlayerDefinition";
                using (IDataReader reader = dbcmd.ExecuteReader())
                {
                    // The loop stops after one row, so this acts as an "is there any player row"
                    // check; with two rows present only the first would be seen.
                    while (reader.Read())
                    {
                        found = true;
                        foundid = reader.GetInt32(0);
                        break;
                    }
                }
                if (!found)
                {
                    // Every value is bound through a named parameter, so the placeholder names
                    // here must match the names passed to AddParameter below.
                    string sql = "insert into CorePlayerDefinition ";
                    sql += "(CurrentDragon, PowerBarClicks, PowerBarClicksTotal, PowerBarCoolDownTime, PowerBarFillMultiplier, SpecialDropEmission, TimeLastPlayed, TimeStarted, TotalKeys, TotalKeysPurchased, TotalUpgrades) VALUES ";
                    sql += "(@CurrentDragon, @PowerBarClicks, @PowerBarClicksTotal, @PowerBarCoolDownTime, @PowerBarFillMultiplier, @SpecialDropEmission, @TimeLastPlayed, @TimeStarted, @TotalKeys, @TotalKeysPurchased, @TotalUpgrades)";
                    dbcmd.CommandText = sql;
                    AddParameter(dbcmd, "@CurrentDragon", p.CurrentDragon);
                    AddParameter(dbcmd, "@PowerBarClicks", p.PowerBarClicks);
                    AddParameter(dbcmd, "@PowerBarClicksTotal", p.PowerBarClicksTotal);
                    AddParameter(dbcmd, "@PowerBarCoolDownTime", p.PowerBarCoolDownTime);
                    AddParameter(dbcmd, "@PowerBarFillMultiplier", p.PowerBarFillMultiplier);
                    AddParameter(dbcmd, "@SpecialDropEmission", p.SpecialDropEmission);
                    // Both timestamps are stored as text via ToString; ReturnPlayer reads them
                    // back with long.TryParse first and DateTime.Parse second, so either form
                    // loads.
                    AddParameter(dbcmd, "@TimeLastPlayed", p.TimeLastPlayed.ToString());
                    AddParameter(dbcmd, "@TimeStarted", p.TimeStarted.ToString());
                    AddParameter(dbcmd, "@TotalKeys", p.TotalKeys);
                    AddParameter(dbcmd, "@TotalKeysPurchased", p.TotalKeysPurchased);
                    AddParameter(dbcmd, "@TotalUpgrades", p.TotalUpgrades);
                    dbcmd.ExecuteNonQuery();
                }
                // The command is released before the copy step because each helper below opens its
                // own connection and command.
                dbcmd.Dispose();
                dbcmd = null;
                // With copyto false only the player row is ensured; with true every collection on
                // p is written through the same helpers the events use.
                if (copyto)
                {
                    foreach (DragonDefinition d in p.DragonsOwned)
                    {
                        // addDragon inserts only dragons whose ID is not in the table yet, and
                        // calls setCurrentDragon for each one it is given.
                        addDragon(d);
                    }
                    // Each MetConditions holds one upgradeID and a list of CIDs; this flattens
                    // them back to one CoreMetConditions row per pair, the inverse of
                    // ReturnConditions. Example: upgradeID 5 with CID [1, 2] becomes rows (5,1)
                    // and (5,2).
                    foreach (MetConditions m in p.Conditions)
                    {
                        for (int i = 0; i < m.CID.Count; i ++)
                            addMetConditions(m.upgradeID, m.CID[i]);
                    }
                    // AddAllGems inserts without checking for existing IDs, so the gem rows come
                    // straight from p.Gems.
                    if (p.Gems.Count > 0)
                    {
                        AddAllGems(p.Gems);
                    }

                    // The four lists map to the four upgrade tables by UpgradeType; addUpgrade
                    // updates a row whose ID exists and inserts otherwise.
                    foreach (UpgradeSaves u in p.UpgradesClick)
                    {
                        addUpgrade(u, UpgradeType.Click);
                    }
                    foreach (UpgradeSaves u in p.UpgradesGPO)
                    {
                        addUpgrade(u, UpgradeType.GPO);
                    }
                    foreach (UpgradeSaves u in p.UpgradesNormal)
                    {
                        addUpgrade(u, UpgradeType.Normal);
                    }
                    foreach (UpgradeSaves u in p.UpgradesSpecial)
                    {
                        addUpgrade(u, UpgradeType.Special);
                    }
                    // Restores the current dragon captured at the start, overriding the value left
                    // by the last addDragon call in the loop above.
                    setCurrentDragon(cDragon);
                }
                dbconn.Close();
        }
    }

    /// <summary>
    /// Update the dragon's current click or GPO item
    /// </summary>
    /// <param name="id">Record ID</param>
    /// <param name="itemid">Item/Gem ID for dragon</param>
    /// <param name="isclick">True to set CurrentClick, false to set CurrentGPO</param>
    public static void SetClickGPO(int id, int itemid, bool isclick)
    {
        using (IDbConnection dbconn = new SqliteConnection(connectionString))
        {
            dbconn.Open();
            IDbCommand dbcmd = dbconn.CreateCommand();
            // Only the column name is chosen by string; the values still go through parameters.
            // Example: isclick true gives "update CoreDragonDefinition set CurrentClick=@itemid
            // where ID=@id".
            string isc = (isclick) ? "CurrentClick=@itemid" : "CurrentGPO=@itemid";
            dbcmd.CommandText = "update CoreDragonDefinition set " + isc + " where ID=@id";
            AddParameter(dbcmd, "@itemid", itemid);
            AddParameter(dbcmd, "@id", id);
            dbcmd.ExecuteNonQuery();
            dbcmd.Dispose();
            dbcmd = null;
            dbconn.Close();
        }
    }

    /// <summary>
    /// Empties all eight save tables in one connection, one fresh command per statement; the tables
    /// themselves stay, so hasPlayerAccount returns false afterward until a new player row is
    /// inserted.
    /// </summary>
    public static void ResetAllData()
    {
            using (IDbConnection dbconn = new SqliteConnection(connectionString))
            {
                dbconn.Open();
                IDbCommand dbcmd = dbconn.CreateCommand();
                dbcmd.CommandText = "delete from CorePlayerDefinition";
                dbcmd.ExecuteNonQuery();
                dbcmd = dbconn.CreateCommand();
                dbcmd.CommandText = "delete from CoreDragonDefinition";
                dbcmd.ExecuteNonQuery();
                dbcmd = dbconn.CreateCommand();
                dbcmd.CommandText = "delete from UpgradesNormal";
                dbcmd.ExecuteNonQuery();
                dbcmd = dbconn.CreateCommand();
                dbcmd.CommandText = "delete from UpgradesSpecial";
                dbcmd.ExecuteNonQuery();
                dbcmd = dbconn.CreateCommand();
                dbcmd.CommandText = "delete from UpgradesClick";
                dbcmd.ExecuteNonQuery();
                dbcmd = dbconn.CreateCommand();
                dbcmd.CommandText = "delete from UpgradesGPO";
                dbcmd.ExecuteNonQuery();
                dbcmd = dbconn.CreateCommand();
                dbcmd.CommandText = "delete from Gems";
                dbcmd.ExecuteNonQuery();
                dbcmd = dbconn.CreateCommand();
                dbcmd.CommandText = "delete from CoreMetConditions";
                dbcmd.ExecuteNonQuery();
                dbcmd.Dispose();
                dbcmd = null;
                dbconn.Close();
                Debug.Log("Reset all data");
            }
    }

    /// <summary>
    /// Writes the key totals onto the first player row; if no player row exists nothing is written
    /// and no row is created.
    /// </summary>
    private void updateKeyData(float totalkeys, float totalpurchased)
    {
            bool found = false;
            int foundid = 0;
            using (IDbConnection dbconn = new SqliteConnection(connectionString))
            {
                dbconn.Open();
                IDbCommand dbcmd = dbconn.CreateCommand();
                dbcmd.CommandText = "SELECT * from CorePlayerDefinition";
                using (IDataReader reader = dbcmd.ExecuteReader())
                {
                    while (reader.Read())
                    {
                        found = true;
                        foundid = reader.GetInt32(0);
                        break;
                    }
                }
                // foundid is the first column of the first row, so the update targets that same
                // player row.
                if (found)
                {
                    string sql = "update CorePlayerDefinition set TotalKeys=@totalkeys, TotalKeysPurchased=@totalpurchased where ID=@id";
                    dbcmd.CommandText = sql;
                    AddParameter(dbcmd, "@totalkeys", totalkeys);
                    AddParameter(dbcmd, "@totalpurchased", totalpurchased);
                    AddParameter(dbcmd, "@id", foundid);
                    dbcmd.ExecuteNonQuery();
                }
                dbcmd.Dispose();
                dbcmd = null;
                dbconn.Close();
            }
    }
    #endregion

    #region Dragon Methods
    /// <summary>
    /// Update dragons db phase attribute
    /// </summary>
    /// <param name="id">ID of dragon</param>
    /// <param name="phase">phase to set to</param>
    public static void SetDragonPhase(int id, DragonPhase phase)
    {
            using (IDbConnection dbconn = new SqliteConnection(connectionString))
            {
                dbconn.Open();
                IDbCommand dbcmd = dbconn.CreateCommand();
                // The enum is stored as its int value; ReturnDragons casts column 20 back to
                // DragonPhase.
                dbcmd.CommandText = "update CoreDragonDefinition set Phase=@phase where ID=@id";
                AddParameter(dbcmd, "@phase", (int)phase);
                AddParameter(dbcmd, "@id", id);
                dbcmd.ExecuteNonQuery();
                dbcmd.Dispose();
                dbcmd = null;
                dbconn.Close();
            }
    }
    /// <summary>
    /// Zeroes GPS and GPO on one UpgradesNormal row by ID; an ID with no row changes nothing.
    /// </summary>
    private void resetUpgradeData(int id)
    {
            using (IDbConnection dbconn = new SqliteConnection(connectionString))
            {
                dbconn.Open();
                IDbCommand dbcmd = dbconn.CreateCommand();
                string sql = "update UpgradesNormal set GPS=0, GPO=0 where ID=@id";
                dbcmd.CommandText = sql;
                AddParameter(dbcmd, "@id", id);
                dbcmd.ExecuteNonQuery();
                dbcmd.Dispose();
                dbcmd = null;
                dbconn.Close();
            }
    }
    /// <summary>
    /// The update runs only when CoreDragonDefinition has at least one row, and then clears GPO,
    /// GPS and TotalGemsOwned on the row whose ID equals the given id.
    /// </summary>
    private void resetDragonData(int id)
    {
        bool found = false;
        int foundid = 0;
            using (IDbConnection dbconn = new SqliteConnection(connectionString))
            {
                dbconn.Open();
                IDbCommand dbcmd = dbconn.CreateCommand();
                dbcmd.CommandText = "SELECT * from CoreDragonDefinition";
                using (IDataReader reader = dbcmd.ExecuteReader())
                {
                    while (reader.Read())
                    {
                        found = true;
                        foundid = reader.GetInt32(0);
                        break;
                    }
                }
                if (found)
                {
                    string sql = "Update CoreDragonDefinition set GPO=0, GPS=0, TotalGemsOwned=0 where ID=@id";
                    dbcmd.CommandText = sql;
                    AddParameter(dbcmd, "@id", id);
                    dbcmd.ExecuteNonQuery();
                }
                dbcmd.Dispose();
                dbcmd = null;
                dbconn.Close();
            }
    }
    /// <summary>
    /// Restores the player row's power-bar fields to fixed starting values (0 clicks, cooldown 5,
    /// fill multiplier 1.25, special drop emission 6, 100 clicks total) and sets CurrentDragon to
    /// the given id, not the row ID.
    /// </summary>
    private void resetPlayerData(int id)
    {
        bool found = false;
        int foundid = 0;
            using (IDbConnection dbconn = new SqliteConnection(connectionString))
            {
                dbconn.Open();
                IDbCommand dbcmd = dbconn.CreateCommand();
                dbcmd.CommandText = "SELECT * from CorePlayerDefinition";
                using (IDataReader reader = dbcmd.ExecuteReader())
                {
                    while (reader.Read())
                    {
                        found = true;
                        foundid = reader.GetInt32(0);
                        break;
                    }
                }
                if (found)
                {
                    string sql = "update CorePlayerDefinition set PowerBarClicks=0, PowerBarCoolDownTime=5, PowerBarFillMultiplier=1.25, SpecialDropEmission=6, PowerBarClicksTotal=100, CurrentDragon=@currentdragon where ID=@id";
                    dbcmd.CommandText = sql;
                    // The handler's id argument becomes the current dragon, while @id is bound to
                    // the player row found above.
                    AddParameter(dbcmd, "@currentdragon", id);
                    AddParameter(dbcmd, "@id", foundid);
                    dbcmd.ExecuteNonQuery();
                }
                dbcmd.Dispose();
                dbcmd = null;
                dbconn.Close();
            }
    }

    /// <summary>
    /// Clears only TotalGemsOwned; LifetimeGemsOwned is left unchanged, unlike UpdateDragonGems
    /// which sets both.
    /// </summary>
    private void resetGems(int id)
    {
            using (IDbConnection dbconn = new SqliteConnection(connectionString))
            {
                dbconn.Open();
                IDbCommand dbcmd = dbconn.CreateCommand();
                string sql = "update CoreDragonDefinition set TotalGemsOwned=0 where ID=@id";
                dbcmd.CommandText = sql;
                AddParameter(dbcmd, "@id", id);
                dbcmd.ExecuteNonQuery();
                dbcmd.Dispose();
                dbcmd = null;
                dbconn.Close();
            }
    }

    /// <summary>
    /// Same reset as resetUpgradeData but against the UpgradesClick table.
    /// </summary>
    private void resetClickValueUG(int id)
    {
            using (IDbConnection dbconn = new SqliteConnection(connectionString))
            {
                dbconn.Open();
                IDbCommand dbcmd = dbconn.CreateCommand();
                string sql = "update UpgradesClick set GPO=0, GPS=0 where ID=@id";
                dbcmd.CommandText = sql;
                AddParameter(dbcmd, "@id", id);
                dbcmd.ExecuteNonQuery();
                dbcmd.Dispose();
                dbcmd = null;
                dbconn.Close();
            }
    }

    /// <summary>
    /// Sets a gem's ClickRate back to 1 rather than 0, so the rate stays usable as a multiplier or
    /// step.
    /// </summary>
    private void resetClickValue(int id)
    {
            using (IDbConnection dbconn = new SqliteConnection(connectionString))
            {
                dbconn.Open();
                IDbCommand dbcmd = dbconn.CreateCommand();
                string sql = "update Gems set ClickRate=1 where ID=@id";
                dbcmd.CommandText = sql;
                AddParameter(dbcmd, "@id", id);
                dbcmd.ExecuteNonQuery();
                dbcmd.Dispose();
                dbcmd = null;
                dbconn.Close();
            }
    }

    /// <summary>
    /// Upsert keyed on u.ID within the table chosen by t; any UpgradeType value not listed in the
    /// switch falls back to UpgradesNormal.
    /// </summary>
    private void addUpgrade(UpgradeSaves u, UpgradeType t)
    {
        bool found = false;
        string tb = "UpgradesNormal";
            using (IDbConnection dbconn = new SqliteConnection(connectionString))
            {
                dbconn.Open();
                // The table name is concatenated into SQL, so it must come only from this switch
                // and never from caller text.
                switch (t)
                {
                    case UpgradeType.Click:
                        tb = "UpgradesClick";
                        break;
                    case UpgradeType.GPO:
                        tb = "UpgradesGPO";
                        break;
                    case UpgradeType.Normal:
                        tb = "UpgradesNormal";
                        break;
                    case UpgradeType.Special:
                        tb = "UpgradesSpecial";
                        break;
                }
                IDbCommand dbcmd = dbconn.CreateCommand();
                // count(ID) always yields one row, so foundid is 0 when the ID is absent and 1 or
                // more when present. Example: u.ID 3 with an existing row gives 1, found is true
                // and the update branch runs.
                dbcmd.CommandText = "select count(ID) as ct from " + tb + " where ID=@id";
                AddParameter(dbcmd, "@id", u.ID);
                using (IDataReader reader = dbcmd.ExecuteReader())
                {
                    int foundid = 0;
                    while (reader.Read())
                    {
                        foundid = reader.GetInt32(0);
                        break;
                    }
                    found = foundid > 0;
                }
                if (found)
                {
                    // Update
                    dbcmd = dbconn.CreateCommand();
                    dbcmd.CommandText = "update " + tb + " set CurrentCost=@CurrentCost, CurrentSPC=@CurrentSPC, DType=@DType, GPO=@GPO, GPS=@GPS, QuantityOwned=@QuantityOwned, UStatus=@UStatus  where ID=@ID";
                    AddParameter(dbcmd, "@CurrentCost", u.CurrentCost);
                    AddParameter(dbcmd, "@CurrentSPC", u.CurrentSPC);
                    AddParameter(dbcmd, "@DType", (int)u.DType);
                    AddParameter(dbcmd, "@GPO", u.GPO);
                    AddParameter(dbcmd, "@GPS", u.GPS);
                    AddParameter(dbcmd, "@QuantityOwned", u.QuantityOwned);
                    AddParameter(dbcmd, "@UStatus", (int)u.UStatus);
                    AddParameter(dbcmd, "@ID", u.ID);
                    dbcmd.ExecuteNonQuery();
                }
                else
                {
                    // Insert
                    dbcmd = dbconn.CreateCommand();
                    // The insert supplies ID explicitly, so the row keeps the same ID as the
                    // in-memory upgrade and later updates find it.
                    dbcmd.CommandText = "insert into " + tb + " (ID, CurrentCost, CurrentSPC, DType, GPO, GPS, QuantityOwned, UStatus) values (@ID, @CurrentCost, @CurrentSPC, @DType, @GPO, @GPS, @QuantityOwned, @UStatus)";
                    AddParameter(dbcmd, "@ID", u.ID);
                    AddParameter(dbcmd, "@CurrentCost", u.CurrentCost);
                    AddParameter(dbcmd, "@CurrentSPC", u.CurrentSPC);
                    AddParameter(dbcmd, "@DType", (int)u.DType);
                    AddParameter(dbcmd, "@GPO", u.GPO);
                    AddParameter(dbcmd, "@GPS", u.GPS);
                    AddParameter(dbcmd, "@QuantityOwned", u.QuantityOwned);
                    AddParameter(dbcmd, "@UStatus", (int)u.UStatus);
                    dbcmd.ExecuteNonQuery();
                }
                dbcmd.Dispose();
                dbcmd = null;
                dbconn.Close();
            }
    }

    /// <summary>
    /// Overwrites a dragon's GPS and GPO with the given values; an unknown id matches no row and
    /// nothing is written.
    /// </summary>
    private void updateDragonGPS(int id, float gps, float gpo)
    {
            using (IDbConnection dbconn = new SqliteConnection(connectionString))
            {
                dbconn.Open();
                IDbCommand dbcmd = dbconn.CreateCommand();
                string sql = "update CoreDragonDefinition set GPS=@gps, GPO=@gpo where ID=@id";
                dbcmd.CommandText = sql;
                AddParameter(dbcmd, "@gps", gps);
                AddParameter(dbcmd, "@gpo", gpo);
                AddParameter(dbcmd, "@id", id);
                dbcmd.ExecuteNonQuery();
                dbcmd.Dispose();
                dbcmd = null;
                dbconn.Close();
            }
    }

    /// <summary>
    /// Stores an explicit click rate for one gem; resetClickValue sets the same column back to 1.
    /// </summary>
    private void updateGemClickRate(int id, float rate)
    {
            using (IDbConnection dbconn = new SqliteConnection(connectionString))
            {
                dbconn.Open();
                IDbCommand dbcmd = dbconn.CreateCommand();
                string sql = "update Gems set ClickRate=@rate where ID=@id";
                dbcmd.CommandText = sql;
                AddParameter(dbcmd, "@rate", rate);
                AddParameter(dbcmd, "@id", id);
                dbcmd.ExecuteNonQuery();
                dbcmd.Dispose();
                dbcmd = null;
                dbconn.Close();
            }
    }

    /// <summary>
    /// Update the dragon's total gems
    /// </summary>
    /// <param name="id">Dragon ID</param>
    /// <param name="count">Total dragon's quantity</param>
    public static void UpdateDragonGems(int id, float count, float total)
    {
        using (IDbConnection dbconn = new SqliteConnection(connectionString))
        {
            dbconn.Open();
            IDbCommand dbcmd = dbconn.CreateCommand();
            string sql = "update CoreDragonDefinition set TotalGemsOwned=@count, LifetimeGemsOwned=@total  where ID=@id";
            dbcmd.CommandText = sql;
            AddParameter(dbcmd, "@count", count);
            AddParameter(dbcmd, "@total", total);
            AddParameter(dbcmd, "@id", id);
            dbcmd.ExecuteNonQuery();
            dbcmd.Dispose();
            dbcmd = null;
            dbconn.Close();
        }
    }
    #endregion

    #region Utilities
    /// <summary>
    /// Change from bool to int for database
    /// </summary>
    /// <param name="b">bool to convert</param>
    /// <returns>Bool as an int</returns>
    private int getB(bool b)
    {
        return (b) ? 1 : 0;
    }

    /// <summary>
    /// Only exactly 1 reads back as true; 0, 2 or -1 all give false.
    /// </summary>
    public static bool GetB(int i)
    {
        return (i == 1) ? true : false;
    }

    /// <summary>
    /// Creates a provider parameter, names it and adds it to cmd; the name must match a placeholder
    /// in the command text, and calling it twice with one name on one command adds two parameters,
    /// which is why reused commands clear Parameters first.
    /// </summary>
    private static void AddParameter(IDbCommand cmd, string name, object value)
    {
        IDbDataParameter param = cmd.CreateParameter();
        param.ParameterName = name;
        param.Value = value;
        cmd.Parameters.Add(param);
    }
    #endregion

    #region Gem Methods
    /// <summary>
    /// Add new dragon to CoreDragonDefinition
    /// </summary>
    /// <param name="d">Dragon to add</param>
    private void addDragon(DragonDefinition d)
    {
        bool found = false;
        int foundid = 0;
            using (IDbConnection dbconn = new SqliteConnection(connectionString))
            {
                dbconn.Open();
                IDbCommand dbcmd = dbconn.CreateCommand();
                // All dragon rows are scanned and the first column compared with d.ID, so an
                // existing dragon is found wherever it sits in the table.
                dbcmd.CommandText = "SELECT * from CoreDragonDefinition";
                using (IDataReader reader = dbcmd.ExecuteReader())
                {
                    while (reader.Read())
                    {
                        if (reader.GetInt32(0) == d.ID)
                        {
                            found = true;
                            foundid = reader.GetInt32(0);
                            break;
                        }
                    }
                }
                if (!found)
                {
                    string sql = "insert into CoreDragonDefinition ";
                    sql += "(CrackClickCount, CurrentClick, CurrentGPO, description, DType, GemID, GPO, GPS, ID, KeyCost, KeysProduced, LastActive, LavaClickRate, LavaGravity, LavaMultiplier, LifeTimeClicks, LifetimeGemsOwned, MaxKeys, MeterStatus, Name, Phase, PowerMeterClicks, PowerMeterMax, PowerMeterMultiplier, Purchased, PurchaseOnly, RealCost, RunKeyChance, TintR, TintG, TintB, TotalGemsOwned) VALUES ";
                    sql += "(@CrackClickCount, @CurrentClick, @CurrentGPO, @description, @DType, @GemID, @GPO, @GPS, @ID, @KeyCost, @KeysProduced, @LastActive, @LavaClickRate, @LavaGravity, @LavaMultiplier, @LifeTimeClicks, @LifetimeGemsOwned, @MaxKeys, @MeterStatus, @Name, @Phase";
                    // PowerMeterMax is written as the literal 100 instead of from d; ReturnDragons
                    // later reads that column back into PowerMeterMax.
                    sql += ", @PowerMeterClicks, 100, @PowerMeterMultiplier, @Purchased, @PurchaseOnly, @RealCost, @RunKeyChance, @TintR, @TintG, @TintB, @TotalGemsOwned)";
                    dbcmd.CommandText = sql;
                    AddParameter(dbcmd, "@CrackClickCount", d.CrackClickCount);
                    AddParameter(dbcmd, "@CurrentClick", d.CurrentClick);
                    AddParameter(dbcmd, "@CurrentGPO", d.CurrentGPO);
                    AddParameter(dbcmd, "@description", Scrub(d.description));
                    AddParameter(dbcmd, "@DType", (int)d.DType);
                    AddParameter(dbcmd, "@GemID", d.GemID);
                    AddParameter(dbcmd, "@GPO", d.GPO);
                    AddParameter(dbcmd, "@GPS", d.GPS);
                    AddParameter(dbcmd, "@ID", d.ID);
                    AddParameter(dbcmd, "@KeyCost", d.KeyCost);
                    AddParameter(dbcmd, "@KeysProduced", d.KeysProduced);
                    AddParameter(dbcmd, "@LastActive", d.LastActive.ToString());
                    AddParameter(dbcmd, "@LavaClickRate", d.LavaClickRate);
                    AddParameter(dbcmd, "@LavaGravity", d.LavaGravity);
                    // LavaMultiplier, MeterStatus, Phase and DType are enums stored as ints and
                    // cast back to their enum types in ReturnDragons.
                    AddParameter(dbcmd, "@LavaMultiplier", (int)d.LavaMultiplier);
                    AddParameter(dbcmd, "@LifeTimeClicks", d.LifeTimeClicks);
                    AddParameter(dbcmd, "@LifetimeGemsOwned", d.LifetimeGemsOwned);
                    AddParameter(dbcmd, "@MaxKeys", d.MaxKeys);
                    AddParameter(dbcmd, "@MeterStatus", (int)d.MeterStatus);
                    AddParameter(dbcmd, "@Name", Scrub(d.Name));
                    AddParameter(dbcmd, "@Phase", (int)d.Phase);
                    AddParameter(dbcmd, "@PowerMeterClicks", d.PowerMeterClicks);
                    AddParameter(dbcmd, "@PowerMeterMultiplier", d.PowerMeterMultiplier);
                    AddParameter(dbcmd, "@Purchased", getB(d.Purchased));
                    AddParameter(dbcmd, "@PurchaseOnly", getB(d.PurchaseOnly));
                    AddParameter(dbcmd, "@RealCost", d.RealCost);
                    AddParameter(dbcmd, "@RunKeyChance", getB(d.RunKeyChance));
                    // Tint must hold at least three entries, read as red, green and blue;
                    // ReturnDragons rebuilds it as a three-element list.
                    AddParameter(dbcmd, "@TintR", d.Tint[0]);
                    AddParameter(dbcmd, "@TintG", d.Tint[1]);
                    AddParameter(dbcmd, "@TintB", d.Tint[2]);
                    AddParameter(dbcmd, "@TotalGemsOwned", d.TotalGemsOwned);
                    dbcmd.ExecuteNonQuery();
                }
                dbcmd.Dispose();
                dbcmd = null;
                // Runs whether or not the insert happened, so calling addDragon on an owned dragon
                // still switches the current dragon to it.
                setCurrentDragon(d.ID);
                dbconn.Close();
            }
    }

    /// <summary>
    /// Inserts one gem row with no check for an existing ID.
    /// </summary>
    public static void AddSingleGem(GemDefinition g)
    {
        using (IDbConnection dbconn = new SqliteConnection(connectionString))
        {
            dbconn.Open();
            IDbCommand dbcmd = dbconn.CreateCommand();
            dbcmd.CommandText = "insert into Gems (ID, ClickRate, DType, Avatar) VALUES (@ID, @ClickRate, @DType, @Avatar)";
            AddParameter(dbcmd, "@ID", g.ID);
            AddParameter(dbcmd, "@ClickRate", g.ClickRate);
            AddParameter(dbcmd, "@DType", (int)g.DType);
            AddParameter(dbcmd, "@Avatar", g.Avatar);
            dbcmd.ExecuteNonQuery();
            dbcmd.Dispose();
            dbcmd = null;
            dbconn.Close();
        }
    }

    /// <summary>
    /// One connection and one command serve the whole list; clearing Parameters each pass stops
    /// earlier gems' parameters from piling up under the same names. An empty list opens and closes
    /// the connection without writing.
    /// </summary>
    public static void AddAllGems(List<GemDefinition> ag)
    {
        using (IDbConnection dbconn = new SqliteConnection(connectionString))
        {
            dbconn.Open();
            IDbCommand dbcmd = dbconn.CreateCommand();
            foreach (GemDefinition g in ag)
            {
                dbcmd.Parameters.Clear();
                dbcmd.CommandText = "insert into Gems (ID, ClickRate, DType, Avatar) VALUES (@ID, @ClickRate, @DType, @Avatar)";
                AddParameter(dbcmd, "@ID", g.ID);
                AddParameter(dbcmd, "@ClickRate", g.ClickRate);
                AddParameter(dbcmd, "@DType", (int)g.DType);
                AddParameter(dbcmd, "@Avatar", g.Avatar);
                dbcmd.ExecuteNonQuery();
            }
            dbcmd.Dispose();
            dbcmd = null;
            dbconn.Close();
        }
    }
    #endregion

    #region Misc Methods
    /// <summary>
    /// Points the single player row at dragon id; with no player row nothing is written.
    /// </summary>
    private void setCurrentDragon(int id)
    {
        bool found = false;
        int foundid = 0;
        using (IDbConnection dbconn = new SqliteConnection(connectionString))
        {
            dbconn.Open();
            IDbCommand dbcmd = dbconn.CreateCommand();
            dbcmd.CommandText = "SELECT * from CorePlayerDefinition";
            using (IDataReader reader = dbcmd.ExecuteReader())
            {
                while (reader.Read())
                {
                    found = true;
                    foundid = reader.GetInt32(0);
                    break;
                }
            }
            if (found)
            {
                string sql = "Update CorePlayerDefinition set CurrentDragon=@currentdragon where ID=@id";
                dbcmd.CommandText = sql;
                AddParameter(dbcmd, "@currentdragon", id);
                AddParameter(dbcmd, "@id", foundid);
                dbcmd.ExecuteNonQuery();
            }
            dbcmd.Dispose();
            dbcmd = null;
            dbconn.Close();
        }
    }

    /// <summary>
    /// Appends one (upgradeID, CID) row with no duplicate check, so the same pair added twice is
    /// stored twice and ReturnConditions would list that CID twice.
    /// </summary>
    private void addMetConditions(int uid, int cid)
    {
        using (IDbConnection dbconn = new SqliteConnection(connectionString))
        {
            dbconn.Open();
            IDbCommand dbcmd = dbconn.CreateCommand();
            dbcmd.CommandText = "insert into CoreMetConditions (upgradeID, CID) VALUES (@uid, @cid)";
            AddParameter(dbcmd, "@uid", uid);
            AddParameter(dbcmd, "@cid", cid);
            dbcmd.ExecuteNonQuery();
            dbcmd.Dispose();
            dbcmd = null;
            dbconn.Close();
        }
    }
    #endregion

    #region Player Methods
    /// <summary>
    /// Writes the current dragon and last-played time to the player row, then copies the in-memory
    /// active dragon from DataManager.player into its database row; lastplayed is stored as text,
    /// like in mergeNewPlayer.
    /// </summary>
    public static void SavePlayer(int currentdragon, long lastplayed)
    {
        bool found = false;
        int foundid = 0;
            using (IDbConnection dbconn = new SqliteConnection(connectionString))
            {
                dbconn.Open();
                IDbCommand dbcmd = dbconn.CreateCommand();
                dbcmd.CommandText = "SELECT * from CorePlayerDefinition";
                using (IDataReader reader = dbcmd.ExecuteReader())
                {
                    while (reader.Read())
                    {
                        found = true;
                        foundid = reader.GetInt32(0);
                        break;
                    }
                }
                if (found)
                {
                    string sql = "update CorePlayerDefinition set CurrentDragon=@currentdragon, TimeLastPlayed=@lastplayed where ID=@id";
                    dbcmd.CommandText = sql;
                    AddParameter(dbcmd, "@currentdragon", currentdragon);
                    AddParameter(dbcmd, "@lastplayed", lastplayed.ToString());
                    AddParameter(dbcmd, "@id", foundid);
                    dbcmd.ExecuteNonQuery();
                }

                // OwnedDragonIndex -1 means no active dragon, and the dragon update is skipped;
                // this branch runs whether or not a player row was found.
                if (DataManager.player.OwnedDragonIndex > -1)
                {
                    DragonDefinition d = DataManager.player.DragonsOwned[DataManager.player.OwnedDragonIndex];
                    string sql = "update CoreDragonDefinition set PowerMeterClicks=@PowerMeterClicks, GPS=@GPS, GPO=@GPO, TotalGemsOwned=@TotalGemsOwned, LifetimeGemsOwned=@LifetimeGemsOwned, Phase=@Phase, CurrentGPO=@CurrentGPO, CurrentClick=@CurrentClick, LastActive=@LastActive, LifeTimeClicks=@LifeTimeClicks where ID=@ID";
                    // The same command is reused, so the player update's parameters are cleared
                    // before binding the dragon's.
                    dbcmd.Parameters.Clear();
                    dbcmd.CommandText = sql;
                    AddParameter(dbcmd, "@PowerMeterClicks", d.PowerMeterClicks);
                    AddParameter(dbcmd, "@GPS", d.GPS);
                    AddParameter(dbcmd, "@GPO", d.GPO);
                    AddParameter(dbcmd, "@TotalGemsOwned", d.TotalGemsOwned);
                    AddParameter(dbcmd, "@LifetimeGemsOwned", d.LifetimeGemsOwned);
                    AddParameter(dbcmd, "@Phase", (int)d.Phase);
                    AddParameter(dbcmd, "@CurrentGPO", d.CurrentGPO);
                    AddParameter(dbcmd, "@CurrentClick", d.CurrentClick);
                    // LastActive is set to lastplayed, so the active dragon's activity time
                    // matches the player's save time rather than the value held in d.
                    AddParameter(dbcmd, "@LastActive", lastplayed.ToString());
                    AddParameter(dbcmd, "@LifeTimeClicks", d.LifeTimeClicks);
                    AddParameter(dbcmd, "@ID", d.ID);
                    dbcmd.ExecuteNonQuery();
                }
                dbcmd.Dispose();
                dbcmd = null;
                dbconn.Close();
            }
    }

    /// <summary>
    /// Copies one owned dragon's changing fields from DataManager.player to its database row, only
    /// when a row with that ID already exists; it never inserts.
    /// </summary>
    public static void SaveDragon(int id)
    {
        bool found = false;
            using (IDbConnection dbconn = new SqliteConnection(connectionString))
            {
                dbconn.Open();
                IDbCommand dbcmd = dbconn.CreateCommand();
                dbcmd.CommandText = "SELECT * from CoreDragonDefinition where id=@id";
                AddParameter(dbcmd, "@id", id);
                using (IDataReader reader = dbcmd.ExecuteReader())
                {
                    while (reader.Read())
                    {
                        found = true;
                        break;
                    }
                }
                if (found)
                {
                    // The dragon is taken from the in-memory player by ID; unlike SavePlayer, its
                    // own LastActive is written.
                    DragonDefinition d = DataManager.player.ReturnOwnedDragon(id);
                    string sql = "update CoreDragonDefinition set PowerMeterClicks=@PowerMeterClicks, GPS=@GPS, GPO=@GPO, TotalGemsOwned=@TotalGemsOwned, LifetimeGemsOwned=@LifetimeGemsOwned, Phase=@Phase, CurrentGPO=@CurrentGPO, CurrentClick=@CurrentClick, LastActive=@LastActive, LifeTimeClicks=@LifeTimeClicks where ID=@ID";
                    dbcmd.Parameters.Clear();
                    dbcmd.CommandText = sql;
                    AddParameter(dbcmd, "@PowerMeterClicks", d.PowerMeterClicks);
                    AddParameter(dbcmd, "@GPS", d.GPS);
                    AddParameter(dbcmd, "@GPO", d.GPO);
                    AddParameter(dbcmd, "@TotalGemsOwned", d.TotalGemsOwned);
                    AddParameter(dbcmd, "@LifetimeGemsOwned", d.LifetimeGemsOwned);
                    AddParameter(dbcmd, "@Phase", (int)d.Phase);
                    AddParameter(dbcmd, "@CurrentGPO", d.CurrentGPO);
                    AddParameter(dbcmd, "@CurrentClick", d.CurrentClick);
                    AddParameter(dbcmd, "@LastActive", d.LastActive.ToString());
                    AddParameter(dbcmd, "@LifeTimeClicks", d.LifeTimeClicks);
                    AddParameter(dbcmd, "@ID", d.ID);
                    dbcmd.ExecuteNonQuery();
                }
                dbcmd.Dispose();
                dbcmd = null;
                dbconn.Close();
            }
    }

    /// <summary>
    /// True when CorePlayerDefinition has any row; each read opens and closes its own connection.
    /// </summary>
    public static bool hasPlayerAccount
    {
        get
        {
            bool found = false;
            int foundid = 0;
            using (IDbConnection dbconn = new SqliteConnection(connectionString))
            {
                dbconn.Open();
                IDbCommand dbcmd = dbconn.CreateCommand();
                dbcmd.CommandText = "SELECT * from CorePlayerDefinition";
                using (IDataReader reader = dbcmd.ExecuteReader())
                {
                    while (reader.Read())
                    {
                        found = true;
                        foundid = reader.GetInt32(0);
                        break;
                    }
                }
                dbcmd.Dispose();
                dbcmd = null;
                dbconn.Close();
                return found;
            }
        }
    }

    /// <summary>
    /// Rebuilds the whole player from every save table; with no player row it returns a new
    /// PlayerDefinition with no fields loaded from the database.
    /// </summary>
    public static PlayerDefinition ReturnPlayer()
    {
        using (IDbConnection dbconn = new SqliteConnection(connectionString))
        {
            dbconn.Open();
            PlayerDefinition p = new PlayerDefinition();
            // hasPlayerAccount opens a second, separate connection for its check while dbconn is
            // still open.
            if (hasPlayerAccount)
            {
                bool found = false;
                IDbCommand dbcmd = dbconn.CreateCommand();
                dbcmd.CommandText = "SELECT * from CorePlayerDefinition";
                using (IDataReader reader = dbcmd.ExecuteReader())
                {
                    while (reader.Read())
                    {
                        found = true;
                        // Columns are read by ordinal, so this depends on the table's column order
                        // (ID at 0, then CurrentDragon, TotalUpgrades and so on), not on the order
                        // used in the insert in mergeNewPlayer.
                        p.CurrentDragon = reader.GetInt32(1);
                        p.TotalUpgrades = reader.GetInt32(2);
                        p.PowerBarClicks = reader.GetFloat(3);
                        p.PowerBarClicksTotal = reader.GetFloat(4);
                        p.SpecialDropEmission = reader.GetFloat(5);
                        p.TotalKeys = reader.GetFloat(6);
                        p.TotalKeysPurchased = reader.GetFloat(7);
                        p.PowerBarFillMultiplier = reader.GetFloat(8);
                        p.PowerBarCoolDownTime = reader.GetFloat(9);
                        long time = 0;
                        // Times are saved as text; a plain number string parses as a long
                        // directly, and any other text is parsed as a date and turned into its
                        // Ticks, so both forms end up as a tick count.
                        bool pt = long.TryParse(reader.GetString(10), out time);
                        if (!pt)
                        {
                            time = DateTime.Parse(reader.GetString(10)).Ticks;
                        }
                        p.TimeLastPlayed = time;
                        long time2 = 0;
                        bool pt2 = long.TryParse(reader.GetString(11), out time2);
                        if (!pt2)
                        {
                            time2 = DateTime.Parse(reader.GetString(11)).Ticks;
                        }
                        p.TimeStarted = time2;
                        // Only the first player row is loaded, matching the other methods that
                        // treat the table as single-row.
                        break;
                    }
                }
                dbcmd.Dispose();
                dbcmd = null;
                // Each collection is loaded by its own static reader, each on its own connection.
                p.UpgradesClick = ReturnUpgradeSaves(UpgradeType.Click);
                p.UpgradesGPO = ReturnUpgradeSaves(UpgradeType.GPO);
                p.UpgradesNormal = ReturnUpgradeSaves(UpgradeType.Normal);
                p.UpgradesSpecial = ReturnUpgradeSaves(UpgradeType.Special);
                p.Gems = ReturnGems();
                p.Conditions = ReturnConditions();
                p.DragonsOwned = ReturnDragons();
            }
            dbconn.Close();
            return p;
        }
    }
    #endregion

    #region Upgrade Methods
    /// <summary>
    /// Reads every row of the table chosen by ut into UpgradeSaves; the switch must cover the same
    /// four tables that addUpgrade writes.
    /// </summary>
    public static List<UpgradeSaves> ReturnUpgradeSaves(UpgradeType ut)
    {
        List<UpgradeSaves> ul = new List<UpgradeSaves>();
        string tb = string.Empty;
        switch (ut)
        {
            case UpgradeType.Click:
                tb = "UpgradesClick";
                break;
            case UpgradeType.GPO:
                tb = "UpgradesGPO";
                break;
            case UpgradeType.Normal:
                tb = "UpgradesNormal";
                break;
            case UpgradeType.Special:
                tb = "UpgradesSpecial";
                break;
        }
        using (IDbConnection dbconn = new SqliteConnection(connectionString))
        {
            dbconn.Open();
            IDbCommand dbcmd = dbconn.CreateCommand();
            dbcmd.CommandText = "SELECT * from " + tb;
            using (IDataReader reader = dbcmd.ExecuteReader())
            {
                while (reader.Read())
                {
                    UpgradeSaves u = new UpgradeSaves();
                    // Ordinals follow the table's column order (ID, QuantityOwned, GPS, GPO,
                    // CurrentCost, UStatus, DType, CurrentSPC), not the column list used in
                    // addUpgrade's insert.
                    u.ID = reader.GetInt32(0);
                    u.QuantityOwned = reader.GetInt32(1);
                    u.GPS = reader.GetFloat(2);
                    u.GPO = reader.GetFloat(3);
                    u.CurrentCost = reader.GetFloat(4);
                    u.UStatus = (UpgradeStatus)reader.GetInt32(5);
                    u.DType = (DragonType)reader.GetInt32(6);
                    u.CurrentSPC = reader.GetInt32(7);
                    ul.Add(u);
                }
            }
            dbcmd.Dispose();
            dbcmd = null;
            dbconn.Close();
            return ul;
        }
    }
    #endregion

    #region Gems Methods
    /// <summary>
    /// Loads every gem row in table order; ordinals 0 to 3 are ID, ClickRate, DType and Avatar.
    /// </summary>
    public static List<GemDefinition> ReturnGems()
    {
        List<GemDefinition> a = new List<GemDefinition>();
        using (IDbConnection dbconn = new SqliteConnection(connectionString))
        {
            dbconn.Open();
            IDbCommand dbcmd = dbconn.CreateCommand();
            dbcmd.CommandText = "SELECT * from Gems";
            using (IDataReader reader = dbcmd.ExecuteReader())
            {
                while (reader.Read())
                {
                    GemDefinition g = new GemDefinition();
                    g.ID = reader.GetInt32(0);
                    g.ClickRate = reader.GetFloat(1);
                    g.DType = (DragonType)reader.GetInt32(2);
                    g.Avatar = reader.GetString(3);
                    a.Add(g);
                }
            }
            dbcmd.Dispose();
            dbcmd = null;
            dbconn.Close();
        }
            return a;
    }
    #endregion

    #region Conditional Methods
    /// <summary>
    /// Groups CoreMetConditions rows by upgradeID in two steps: first the distinct IDs, then one
    /// query per ID for its CIDs. Example: rows (5,1), (5,2), (7,3) give two entries, 5 with [1, 2]
    /// and 7 with [3].
    /// </summary>
    public static List<MetConditions> ReturnConditions()
    {
        List<MetConditions> metcons = new List<MetConditions>();
        List<int> uids = new List<int>();
        using (IDbConnection dbconn = new SqliteConnection(connectionString))
        {
            dbconn.Open();
            IDbCommand dbcmd = dbconn.CreateCommand();
            // The distinct IDs are read fully and the reader closed before the per-ID queries
            // start on the same connection.
            dbcmd.CommandText = "SELECT DISTINCT upgradeID from CoreMetConditions";
            using (IDataReader reader = dbcmd.ExecuteReader())
            {
                while (reader.Read())
                {
                    uids.Add(reader.GetInt32(0));
                }
            }
            foreach (int uid in uids)
            {
                MetConditions mc = new MetConditions();
                mc.upgradeID = uid;
                List<int> ids = new List<int>();
                // A fresh command per ID keeps each query with a single @uid parameter.
                dbcmd = dbconn.CreateCommand();
                dbcmd.CommandText = "SELECT CID from CoreMetConditions where upgradeID=@uid";
                AddParameter(dbcmd, "@uid", uid);
                using (IDataReader reader = dbcmd.ExecuteReader())
                {
                    while (reader.Read())
                    {
                        ids.Add(reader.GetInt32(0));
                    }
                }
                mc.CID = ids;
                metcons.Add(mc);
            }
            dbcmd.Dispose();
            dbcmd = null;
            dbconn.Close();
        }
        return metcons;
    }
    #endregion

    /// <summary>
    /// Rebuilds every dragon row into a DragonDefinition, reading all 32 columns by ordinal, so the
    /// table's column order must stay as listed below.
    /// </summary>
    public static List<DragonDefinition> ReturnDragons()
    {
        List<DragonDefinition> d = new List<DragonDefinition>();
        using (IDbConnection dbconn = new SqliteConnection(connectionString))
        {
            dbconn.Open();
            IDbCommand dbcmd = dbconn.CreateCommand();
            dbcmd.CommandText = "SELECT * from CoreDragonDefinition";
            using (IDataReader reader = dbcmd.ExecuteReader())
            {
                while (reader.Read())
                {
                    DragonDefinition g = new DragonDefinition();
                    g.ID = reader.GetInt32(0);
                    g.MaxKeys = reader.GetInt32(1);
                    g.KeysProduced = reader.GetInt32(2);
                    g.GemID = reader.GetInt32(3);
                    // PowerMeterMax comes from the column addDragon always fills with 100.
                    g.PowerMeterMax = reader.GetFloat(4);
                    g.PowerMeterClicks = reader.GetFloat(5);
                    g.CrackClickCount = reader.GetInt32(6);
                    g.Name = reader.GetString(7);
                    g.LavaClickRate = reader.GetFloat(8);
                    g.LavaGravity = reader.GetFloat(9);
                    g.GPS = reader.GetFloat(10);
                    g.GPO = reader.GetFloat(11);
                    g.KeyCost = reader.GetFloat(12);
                    g.TotalGemsOwned = reader.GetFloat(13);
                    g.LifetimeGemsOwned = reader.GetFloat(14);
                    g.RealCost = reader.GetFloat(15);
                    g.PowerMeterMultiplier = reader.GetFloat(16);
                    // The three flag columns pass through GetB, so only a stored 1 becomes true.
                    g.Purchased = GetB(reader.GetInt32(17));
                    g.PurchaseOnly = GetB(reader.GetInt32(18));
                    g.RunKeyChance = GetB(reader.GetInt32(19));
                    g.Phase = (DragonPhase)reader.GetInt32(20);
                    g.DType = (DragonType)reader.GetInt32(21);
                    g.MeterStatus = (PowerMeterStatus)reader.GetInt32(22);
                    g.LavaMultiplier = (LavaStatus)reader.GetInt32(23);
                    // Tint is rebuilt from three float columns into a new three-element list,
                    // matching the d.Tint[0..2] reads in addDragon.
                    g.Tint = new List<float> { reader.GetFloat(24), reader.GetFloat(25), reader.GetFloat(26) };
                    g.CurrentGPO = reader.GetInt32(27);
                    g.CurrentClick = reader.GetInt32(28);
                    long time = 0;
                    // LastActive goes through the same text-to-ticks fallback as the player times
                    // in ReturnPlayer.
                    bool pt = long.TryParse(reader.GetString(29), out time);
                    if (!pt)
                    {
                        time = DateTime.Parse(reader.GetString(29)).Ticks;
                    }
                    g.LastActive = time;
                    g.LifeTimeClicks = reader.GetInt32(30);
                    // description is read last, at ordinal 31; the stored text is the version with
                    // apostrophes already removed by Scrub.
                    g.description = reader.GetString(31);
                    d.Add(g);
                }
            }
            dbcmd.Dispose();
            dbcmd = null;
            dbconn.Close();
        }
        return d;
    }
}
