#region Using Directives

using System.Xml.Serialization;

#endregion

namespace Item.Ralvitia.ObjectService
{
}
