/*
 * Loads a driver assembly from a file, finds a concrete class by short name whose ancestors
 * include one of five named factory base types, and returns what its CreateInstance method
 * returns. GetReader finds and checks the type, then Process builds it with its parameterless
 * constructor and calls CreateInstance with the caller's arguments. Errors in loading, checking
 * and calling are logged and give null rather than an exception.
 */
using System;
using System.IO;
using System.Reflection;
using log4net;
namespace TORTEZA.ReaderManager
{
	/// <summary>
	/// This class is the class responsible for loading a driver and calls method in the driver. 
	/// </summary>
	public class ReaderManager
	{
		//Please do not make this private, may add Set method to the class
		public ILog m_objLogFile = LogManager.GetLogger("ReaderManager");
	

		/// <summary>
		/// Default Constructor
		/// </summary>
		public ReaderManager()
		{
			m_objLogFile.Info("ReaderManager() -> ");
		}


		/// <summary>
		/// Walks up the base types recursively, matching by short name only, so any namespace
		/// matches; reaching Object (case-insensitive) or a missing base type gives false. Example:
		/// C derives from B, B from IReaderFactory, so the second step returns true.
		/// </summary>
		private bool CheckBaseType(Type p_type)
		{
			if(p_type==null)
				return false;			
			if(p_type.BaseType==null)
				return false;			
			if(p_type.BaseType.Name.ToLower().CompareTo("object")==0)
				return false;
			if(p_type.BaseType.Name.CompareTo("IReaderFactory")==0)
				return true;
			if(p_type.BaseType.Name.CompareTo("IStorageFactory")==0)
				return true;
			if(p_type.BaseType.Name.CompareTo("IDatabaseReaderFactory")==0)
				return true;
			if(p_type.BaseType.Name.CompareTo("IMessengersReaderFactory")==0)
				return true;
			if(p_type.BaseType.Name.CompareTo("IUserManagementFactory")==0)
				return true;
			return CheckBaseType(p_type.BaseType);
		}

		public object GetReader(string p_strDLLFullPath, string FactoryClassName,object[] p_objParams)
		{
			m_objLogFile.Info("ReaderManager -> GetReader()");
			// A missing file returns null without logging.
			if(!File.Exists(p_strDLLFullPath))
			{
				return null;			
			}

			Assembly  objReaderAssemly=null;
			try
			{
				objReaderAssemly=Assembly.LoadFile(p_strDLLFullPath);
			}
			catch(Exception e)
			{
				m_objLogFile.Error(e.Message+"\n"+e.StackTrace);
			}
			if(objReaderAssemly==null)
			{
				return null;
			}
            // The first type that passes every check returns whatever Process gives, even null; a
            // type that fails a check or throws is skipped and the search goes on.
            foreach (Type objType in objReaderAssemly.GetTypes())
			{
				try
				{
                    if (objType.Name.Equals(FactoryClassName))
					{
						// This is our class
						if(!objType.IsInterface && objType.IsClass)
						{
							// and its a class
							if(CheckBaseType(objType) && objType.BaseType!=null)
							{
								// Only the direct base must be abstract, even when the matched
								// factory name sits further up the chain.
								if(objType.BaseType.IsAbstract)
								{
									return Process(objType,objType.Name,"CreateInstance",p_objParams);
								}
							}
						}
					}
                    
				}
				catch(Exception e)
				{
					m_objLogFile.Error(e.Message+"\n"+e.StackTrace);
				}
			}
			return null;
		}



		/// <summary>
		/// This method call the CreateInstance method in the driver.
		/// </summary>
		private object Process(System.Type p_type,string className, string methodName, object[] parameterForTheMethod)
		{
			m_objLogFile.Info("ReaderManager -> Process()");
            object objReturn = null;
            MethodInfo objTargetMethodInfo = null;
            ConstructorInfo constructorInfo = null;
            object instance = null;
            Type objectType = p_type;
			Type[] prameterType; 
			int count = 0;
			try
			{
				// One slot per argument; a null argument leaves its slot null.
				prameterType= new Type[parameterForTheMethod.GetUpperBound(0)+1];
				foreach(object obj in parameterForTheMethod)
				{
					if(obj!=null)
					{
						prameterType[count] = obj.GetType();
					}
					count++;
				}

				// Matches on the arguments' exact runtime types, e.g. a string and an int find
				// CreateInstance(string, int).
				objTargetMethodInfo  = objectType.GetMethod(methodName, prameterType);

				// The class needs a public parameterless constructor, and every call builds a new
				// instance.
				constructorInfo = objectType.GetConstructor(System.Type.EmptyTypes);
				instance = constructorInfo.Invoke(null);
                        
				objReturn = objTargetMethodInfo.Invoke(instance, parameterForTheMethod);
			}
			catch(Exception e)
			{
				m_objLogFile.Error(e.Message+"\n"+e.StackTrace);
			}
			finally
			{
				objTargetMethodInfo=null;
				constructorInfo=null;
				instance=null;
				objectType=null;
				prameterType=null;
			}
			return objReturn;
		}
	}
}
