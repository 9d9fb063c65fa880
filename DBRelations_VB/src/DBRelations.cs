/*
 * Creates a named single-column foreign-key relationship between two tables, either through an
 * ADOX catalog opened on a connection string or through DAO on a database file path. Each method
 * returns the exception raised while appending the relationship, or null when the append
 * succeeded. Failures while opening the connection or the database are not caught and reach the
 * caller. The ADOX path first removes any key of the same name before adding the new one. The DAO
 * path leaves an existing relation of that name untouched and returns null.
 */
using Microsoft.VisualBasic;
using Microsoft.VisualBasic.CompilerServices;
using System;
using System.Diagnostics;
using System.Reflection;

namespace DBRelations_VB
{
    public class DBRelations
    {
        [DebuggerNonUserCode]
        public DBRelations()
        {
        }

        /// <summary>
        /// The key is added to the table named tblPrimary and refers to tblForeign. Each caught
        /// error is set and then cleared on the Visual Basic project error state, so that state
        /// stays empty afterward.
        /// </summary>
        public Exception ADOCreateRelationship(string connStr, string relName, string tblForeign, string tblPrimary, string colName, ADOX.RuleEnum updateRule, ADOX.RuleEnum deleteRule)
        {
            ADOX.Catalog catalog = new ADOX.CatalogClass();
            ADOX.Key key = new ADOX.KeyClass();
            Exception result = null;
            catalog.let_ActiveConnection(connStr);
            ADOX.Table table = catalog.Tables[tblPrimary];
            try
            {
                // Deleting a key with the same name lets a repeated call replace it; when no such
                // key exists, the thrown error is swallowed.
                table.Keys.Delete(relName);
            }
            catch (Exception exception)
            {
                ProjectData.SetProjectError(exception);
                ProjectData.ClearProjectError();
            }
            key.Name = relName;
            key.Type = ADOX.KeyTypeEnum.adKeyForeign;
            key.RelatedTable = tblForeign;
            key.UpdateRule = updateRule;
            key.DeleteRule = deleteRule;
            key.Columns.Append(colName, ADOX.DataTypeEnum.adVarWChar, 0);
            // The same column name is used on both sides, so both tables need a column with that
            // name.
            key.Columns[colName].RelatedColumn = colName;
            try
            {
                table.Keys.Append(key, ADOX.KeyTypeEnum.adKeyPrimary, Missing.Value, "", "");
            }
            catch (Exception exception)
            {
                ProjectData.SetProjectError(exception);
                Exception exception2 = exception;
                result = exception2;
                ProjectData.ClearProjectError();
            }
            catalog = null;
            GC.Collect();
            return result;
        }

        public Exception DAOCreateRelationship(string dbPathStr, string relName, string tblPrimary, string tblForeign, string colName, ADOX.RuleEnum updateRule, ADOX.RuleEnum deleteRule)
        {
            Exception result = null;
            var db = default(dao.Database);
            var dbEngine = new dao.DBEngineClass();
            db = dbEngine.OpenDatabase(dbPathStr, Missing.Value, Missing.Value, Missing.Value);
            dao.Relation rel;
            try
            {
                // Looking up an unknown name throws, and the catch treats that as no existing
                // relation.
                rel = db.Relations[relName];
            }
            catch (Exception exception)
            {
                ProjectData.SetProjectError(exception);
                rel = null;
                ProjectData.ClearProjectError();
            }
            // An existing relation counts as success: the database is closed unchanged and null is
            // returned.
            if (!(rel is null))
            {
                db.Close();
                dbEngine = null;
                return result;
            }
            rel = db.CreateRelation(Missing.Value, Missing.Value, Missing.Value, Missing.Value);
            rel.Name = relName;
            rel.Table = tblForeign;
            rel.ForeignTable = tblPrimary;
            // DAO's relation attribute flags: 256 cascades updates and 4096 cascades deletes, each
            // set when its rule cascades.
            rel.Attributes = (updateRule == ADOX.RuleEnum.adRICascade ? 256 : 0) | (deleteRule == ADOX.RuleEnum.adRICascade ? 4096 : 0);
            dao.Field f;
            f = rel.CreateField(colName, Missing.Value, Missing.Value);
            f.ForeignName = colName;
            rel.Fields.Append(f);
            try
            {
                db.Relations.Append(rel);
            }
            catch (Exception exception)
            {
                ProjectData.SetProjectError(exception);
                Exception exception2 = exception;
                result = exception2;
                ProjectData.ClearProjectError();
            }
            db.Close();
            dbEngine = null;
            return result;
        }
    }
}
