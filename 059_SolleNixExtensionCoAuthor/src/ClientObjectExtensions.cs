using System;
using System.Linq.Expressions;

using Microsoft.SharePoint.Client;

namespace SolleNix.Extension.CoAuthor
{
    public static class ClientObjectExtensions
    {
        public static Boolean IsPropertyAvailableOrInstantiated<T>(this T clientObject, Expression<Func<T, object>> property) where T : Microsoft.SharePoint.Client.ClientObject
        {
            // Only a plain member access, optionally wrapped in a boxing conversion, is accepted; a
            // lambda whose body is a method call fails this cast with an InvalidCastException.
            Expression body = property.Body.NodeType == ExpressionType.Convert ? ((UnaryExpression)property.Body).Operand : property.Body;
            String propertyName = ((MemberExpression)body).Member.Name;
            // Collection-typed properties are checked for instantiation rather than loaded-value
            // availability.
            Boolean targetIsCollection = typeof(ClientObjectCollection).IsAssignableFrom(property.Body.Type);
            IfSharePointClientObject clientObjectWrapper = SharePointClientObject.CreateInstance(clientObject);

            return (targetIsCollection ?
                clientObjectWrapper.IsObjectPropertyInstantiated(propertyName) :
                clientObjectWrapper.IsPropertyAvailable(propertyName));
        }
    }
}
