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
            Type tTemp = null;

            string strTemp;

			if (assemblyName.Contains("libAzure")) { strTemp = Assembly.GetExecutingAssembly().FullName; }
            else { strTemp = assemblyName; }

			if (typeName.Contains("libAzure"))
			{
				var astrTemp = typeName.Split(new char[] { ',' } );
				var strName = string.Empty;

				Assembly dliUtils = Assembly.GetAssembly(typeof(CSUtils));
				strName = string.Format("{0}, {1}]]", astrTemp[0], dliUtils.FullName);
				typeName = strName;
			}

			tTemp = Type.GetType(string.Format("{0}, {1}", typeName, strTemp));

            return tTemp;
        }
    }
}
