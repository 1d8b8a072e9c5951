using System;
using System.Collections;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using Microsoft.Win32;
using LorroMex.PelveLix.Client.Common;

namespace LorroMex.PelveLix.Client.Engines
{
	/// <summary>
	/// Reads the definitions, their categories and actions from the definition file.
	/// </summary>
	internal sealed class DefinitionReader
	{
		private delegate void RowHandler(IDataRecord row);

		/// <summary>
		/// Constructor.
		/// </summary>
		private DefinitionReader()
		{
		}

		/// <summary>
		/// Reads the definitions, leaving out those whose id is a key of the ignore list.
		/// </summary>
		/// <param name="ignoreList">The ids to leave out, as UserPreference.IgnoreList holds them.</param>
		/// <returns>The definitions, each with its actions in their execution sequence.</returns>
		public static IDefinitionCollection Read(IDictionary ignoreList)
		{
			IDefinitionCollection definitions = ObjectFactory.CreateDefinitionCollection();
			IDbConnection connection = DataHelper.CreateConnection();
			if(connection == null)
			{
				throw new InvalidOperationException("The definition file cannot be opened.");
			}

			try
			{
				Dictionary<int, ICategory> categories = new Dictionary<int, ICategory>();
				ForEachRow(connection, "SELECT [Id], [Name] FROM [Category]", delegate(IDataRecord row)
				{
					ICategory category = ObjectFactory.CreateCategory();
					category.Id = row.GetInt32(0);
					category.Name = row.GetString(1);
					categories[category.Id] = category;
				});

				ForEachRow(connection, "SELECT [Id], [Name], [CategoryId] FROM [Definition] ORDER BY [Id]", delegate(IDataRecord row)
				{
					if(!ignoreList.Contains(row.GetInt32(0)))
					{
						IDefinition definition = ObjectFactory.CreateDefinition();
						definition.Id = row.GetInt32(0);
						definition.Name = row.GetString(1);
						definition.Category = categories[row.GetInt32(2)];
						definitions.Add(definition);
					}
				});

				for(int i = 0; i < definitions.Count; i++)
				{
					ReadActions(connection, definitions[i]);
				}
			}
			finally
			{
				DataHelper.DestroyConnection(connection);
			}

			return definitions;
		}

		/// <summary>
		/// Reads the actions of one definition and adds them in their execution sequence.
		/// </summary>
		private static void ReadActions(IDbConnection connection, IDefinition definition)
		{
			List<IAction> actions = new List<IAction>();

			ForEachRow(connection, "SELECT [ExecutionSequence], [FileLocation], [Name], [IsKnown], [IsService] FROM [ProcessAction] WHERE [DefinitionId] = ?", delegate(IDataRecord row)
			{
				IProcessAction action = ObjectFactory.CreateProcessAction();
				action.ExecutionSequence = row.GetInt32(0);
				action.FileLocation = row.GetString(1);
				action.Name = row.GetString(2);
				action.IsKnown = Convert.ToBoolean(row.GetValue(3));
				action.IsService = Convert.ToBoolean(row.GetValue(4));
				actions.Add(action);
			}, definition.Id);

			ForEachRow(connection, "SELECT [Id], [ExecutionSequence], [Hive], [Path], [DeleteAll] FROM [RegistryAction] WHERE [DefinitionId] = ?", delegate(IDataRecord row)
			{
				IRegistryAction action = ObjectFactory.CreateRegistryAction();
				action.ExecutionSequence = row.GetInt32(1);
				action.Hive = (RegistryHive) Enum.Parse(typeof(RegistryHive), row.GetString(2));
				action.Path = row.GetString(3);
				action.DeleteAll = Convert.ToBoolean(row.GetValue(4));
				ForEachRow(connection, "SELECT [Key], [Value] FROM [RegistryKey] WHERE [RegistryActionId] = ?", delegate(IDataRecord keyRow)
				{
					IRegistryKey key = ObjectFactory.CreateRegistryKey();
					key.Key = keyRow.GetString(0);
					key.Value = keyRow.IsDBNull(1) ? null : keyRow.GetString(1);
					action.Keys.Add(key);
				}, row.GetInt32(0));
				actions.Add(action);
			}, definition.Id);

			ForEachRow(connection, "SELECT [Id], [ExecutionSequence], [Path], [DeleteAll] FROM [FileSystemAction] WHERE [DefinitionId] = ?", delegate(IDataRecord row)
			{
				IFileSystemAction action = ObjectFactory.CreateFileSystemAction();
				action.ExecutionSequence = row.GetInt32(1);
				action.Path = row.GetString(2);
				action.DeleteAll = Convert.ToBoolean(row.GetValue(3));
				ForEachRow(connection, "SELECT [Name], [ComUnregister] FROM [FileEntry] WHERE [FileSystemActionId] = ?", delegate(IDataRecord entryRow)
				{
					IFileEntry entry = ObjectFactory.CreateFileEntry();
					entry.Name = entryRow.GetString(0);
					entry.ComUnregister = Convert.ToBoolean(entryRow.GetValue(1));
					action.FileEntries.Add(entry);
				}, row.GetInt32(0));
				actions.Add(action);
			}, definition.Id);

			ForEachRow(connection, "SELECT [ExecutionSequence], [TypeName], [AssemblyFile] FROM [CustomAction] WHERE [DefinitionId] = ?", delegate(IDataRecord row)
			{
				ICustomActionInfo action = ObjectFactory.CreateCustomActionInfo();
				action.ExecutionSequence = row.GetInt32(0);
				action.TypeName = row.GetString(1);
				action.Assembly = ObjectFactory.CreateAssemblyInfo();
				action.Assembly.File = row.GetString(2);
				actions.Add(action);
			}, definition.Id);

			foreach(IAction action in actions.OrderBy(a => a.ExecutionSequence))
			{
				definition.Actions.Add(action);
			}
		}

		/// <summary>
		/// Runs a query whose '?' placeholders take the values in order and hands on each row.
		/// </summary>
		private static void ForEachRow(IDbConnection connection, string commandText, RowHandler handler, params object[] values)
		{
			using(IDbCommand command = DataHelper.CreateCommand(connection, commandText))
			{
				foreach(object value in values)
				{
					IDbDataParameter parameter = command.CreateParameter();
					parameter.Value = value;
					command.Parameters.Add(parameter);
				}

				using(IDataReader reader = command.ExecuteReader())
				{
					while(reader.Read())
					{
						handler(reader);
					}
				}
			}
		}
	}
}
