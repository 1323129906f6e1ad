/*
 * Rewrites type names during BinaryFormatter deserialization. When the assembly name or type name
 * holds a fixed assembly-name fragment, that reference is pointed at the assembly containing this
 * code.
 */
using System;
using System.Reflection;
using System.Runtime.Serialization;
using System.Runtime.Serialization.Formatters.Binary;
using System.Linq;
using System.ServiceModel;

namespace brivatia.online.sync.common
{
    internal sealed class CTranslateDeserializationBinder : SerializationBinder
    {
        public override Type BindToType(string assemblyName, string typeName)
        {
            string strAssembly;

			if (assemblyName.Contains("libAzure")) { strAssembly = Assembly.GetExecutingAssembly().FullName; }
            else { strAssembly = assemblyName; }

			if (typeName.Contains("libAzure"))
			{
				var astrParts = typeName.Split(new char[] { ',' } );

				Assembly asmUtils = Assembly.GetAssembly(typeof(CSUtils));
				// Keeps the text before the first comma and appends this assembly's name plus ]],
				// so a generic argument naming the other assembly resolves here.
				typeName = string.Format("{0}, {1}]]", astrParts[0], asmUtils.FullName);
			}

			return Type.GetType(string.Format("{0}, {1}", typeName, strAssembly));
        }
    }
}
