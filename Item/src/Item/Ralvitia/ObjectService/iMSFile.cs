#region Using Directives

using System.Xml.Serialization;
using System.Xml.Schema;
#endregion


namespace Item.Ralvitia.ObjectService
{
}
