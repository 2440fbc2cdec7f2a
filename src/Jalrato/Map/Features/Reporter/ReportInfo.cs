using System;
using System.Collections.Generic;
using System.Management;
using System.Reflection;
using System.Xml.Serialization;
using Intuit.Jalrato.Map.Core.ExceptionHandling;

namespace Intuit.Jalrato.Map.Features.Reporter
{
    /// <summary>
    /// Represents an information block that has been obtained
    /// from a particular information-obtaining activity, e.g. making a WMI query or gathering program file details.
    /// </summary>
    /// <remarks>
    /// Derived classes must obtain the details and make them available for
    /// later extraction in a serializable format.
    /// </remarks>
    [Serializable]
    public abstract class ReportInfo
    {
        #region Member Variables
        private readonly List<ReportInfo> mReportInfos = new List<ReportInfo>();
        private string mSpecificationHeaderName;
        private string mInfoDisplayName;
        private readonly List<NameValuePair> mProperties = new List<NameValuePair>();

        // The following is used by WriteProperties(...) in an attempt to 
        // detect circular references and break out of them.
        private int nestingLevel;
        #endregion Member Variables

        #region Public Methods
        #endregion Public Methods


        #region Protected Methods
        #region (initialization etc.)
        /// <remarks>
        /// This default constructor is used by derived classes that configure themselves 
        /// by setting their properties directly.
        /// </remarks>
        protected ReportInfo()
        {

        }


        /// <summary>
        /// This method calls CollectData(...). Any exception thrown while collecting
        /// data is recorded as an error information block of this instance.
        /// </summary>
        protected virtual void Initialize(params object[] initializationArgs)
        {
            // Any exception from CollectData becomes an ErrorInfo child instead of propagating.
            // Pairs and children added before the failure are kept, so a block can hold partial
            // data next to its error.
            try
            {
                CollectData(initializationArgs);
            }
            catch (Exception e)
            {
                ErrorInfo info = new ErrorInfo(e);
                this.AddInfo(info);
            }
        }


        /// <summary>
        /// Implementers are supposed to override this method to actually do
        /// the information collection.
        /// 1) implementers may block (suppress base class call)
        /// 2) implementers should not rethrow the exception, unless it makes
        ///    sense that continuing the rule set is going to be a waste of time
        ///    (e.g. you might know that a particular manual alternate test is a
        ///    waste of time in the presence of certain other conditions)
        /// </summary>
        protected virtual void CollectData(params object[] initializationArgs)
        {

        }
        #endregion (initialization etc.)


        #region (information get/set)

        /// <summary>
        /// This value, if it exists, should contain the desired name of the
        /// class of the object that represents it when it is serialized.  Otherwise, a class name will be
        /// derived based on the concreate class that is being serialized.
        /// </summary>
        public string SpecificationHeaderName
        {
            get
            {
                // The setter rejects null and empty values, so the field is either unset (null) or
                // non-empty. When unset, the runtime type name of the concrete derived class is
                // used.
                if (mSpecificationHeaderName == null)
                {
                    return GetType().Name;
                }
                return this.mSpecificationHeaderName;
            }
            set
            {
                ErrorUtilities.ValidateArgumentsNotEmptyOrNull("SpecificationHeaderName", value);
                this.mSpecificationHeaderName = value;
            }
        }

        /// <summary>
        /// This value, if it exists, should contain the desired name of 
        /// the node for this object in the node tree that is displayed to the user.  Otherwise, a name will be
        /// derived based on the concrete class that is being displayed.
        /// </summary>
        public string InfoDisplayName
        {
            get
            {
                if (mInfoDisplayName == null)
                {
                    return GetType().Name;
                }
                return this.mInfoDisplayName;
            }
            set
            {
                ErrorUtilities.ValidateArgumentsNotEmptyOrNull("InfoDisplayName", value);
                this.mInfoDisplayName = value;
            }
        }

        /// <summary>
        /// Sub-informational blocks can be added via this method.  The will be
        /// considered to be children of this instance of the class.
        /// </summary>
        /// <param name="info"></param>
        public void AddInfo(ReportInfo info)
        {
            ErrorUtilities.ValidateArgumentsNotNull("ReportInfo", info);
            mReportInfos.Add(info);
        }

        /// <summary>
        /// Property name/value pairs can be added via this method.
        /// </summary>
        /// <param name="nameValuePair"></param>
        protected void AddNameValuePair(NameValuePair nameValuePair)
        {
            ErrorUtilities.ValidateArgumentsNotNull("nameValuePair", nameValuePair);
            this.mProperties.Add(nameValuePair);
        }

        /// <summary>
        /// Property name/value pairs can be added via this method.
        /// </summary>
        /// <param name="name"></param>
        /// <param name="value"></param>
        protected void AddNameValuePair(string name, object value)
        {
            ErrorUtilities.ValidateArgumentsNotEmptyOrNull("name", name);
            // A null value is stored as the text "[null]", so every pair holds a string and a null
            // value can still be told apart from an empty one.
            if (value == null)
            {
                this.AddNameValuePair(new NameValuePair(name, "[null]"));
            }
            else
            {
                this.AddNameValuePair(new NameValuePair(name, value.ToString()));
            }
        }

        /// <summary>
        /// Removes the given name/value pairs.
        /// </summary>
        /// <param name="nameValuePair"></param>
        protected void RemoveNameValuePair(NameValuePair nameValuePair)
        {
            ErrorUtilities.ValidateArgumentsNotNull("nameValuePair", nameValuePair);
            // List.Remove drops only the first matching entry and does nothing when no entry
            // matches.
            this.mProperties.Remove(nameValuePair);
        }

        #region queries

        /// <summary>
        /// Returns, via enumeration, all name/value pairs contained in this instance of 
        /// this class.
        /// </summary>
        /// <returns></returns>
        public virtual NameValuePairEnumerator GetNameValuePairs()
        {
            return new NameValuePairEnumerator(this.mProperties.GetEnumerator());
        }

        /// <summary>
        /// Returns, via enumeration, all ReportInfo objects contained in this
        /// instance of this class.
        /// </summary>
        /// <returns></returns>
        public virtual ReportInfoEnumerator GetReportInfos()
        {
            return new ReportInfoEnumerator(mReportInfos.GetEnumerator());
        }

        /// <summary>
        /// A missing pair and a pair whose value is empty both give "". A pair that was added with
        /// a null value gives "[null]".
        /// </summary>
        public virtual string SelectSingleNameValuePairValue(string name)
        {
            ErrorUtilities.ValidateArgumentsNotEmptyOrNull("name", name);
            NameValuePair nameValuePair = SelectSingleNameValuePair(name);
            if (nameValuePair == null)
            {
                return "";
            }
            return nameValuePair.Value;
        }

        /// <summary>
        /// Selects the first (and hopefully, only) name/value pair whose name attribute matches that of the
        /// given name argument.
        /// </summary>
        /// <param name="name"></param>
        /// <returns></returns>
        protected virtual NameValuePair SelectSingleNameValuePair(string name)
        {
            ErrorUtilities.ValidateArgumentsNotEmptyOrNull("name", name);
            // This goes through the virtual GetNameValuePairs, so an override of that method also
            // changes what this lookup sees.
            NameValuePairEnumerator nameValuePairs = GetNameValuePairs();
            while (nameValuePairs.MoveNext())
            {
                // The comparison is ordinal and case-sensitive. The first match wins, and later
                // pairs with the same name are never returned.
                if (nameValuePairs.Current.Name == name)
                {
                    return nameValuePairs.Current;
                }
            }
            return null;
        }
        #endregion queries

        #endregion (information get/set)
        #endregion Protected Methods

        #region Internal Methods
        internal void WriteProperties(object toDetail)
        {
            WriteProperties(this, toDetail);
        }
        #endregion Internal Methods

        #region Private Methods
        /// <summary>
        /// This version of the Property detail walker is used when a property of this object refers to another object; 
        /// </summary>
        /// <param name="info"></param>
        /// <param name="toDetail"></param>
        private static void WriteProperties(ReportInfo info, object toDetail)
        {
            // In the case of something like an enumerator (a struct) we have to do something
            // special...
            if (toDetail is ValueType)
            {
                // Value types are recorded as a single pair from their ToString text; their
                // properties are not walked.
                info.AddNameValuePair("ValueType", toDetail.ToString());
            }
            else
            {
                // GetProperties() returns all public properties. An indexed property fails in
                // GetValue with a null index list, and that failure is recorded as an error pair
                // below.
                PropertyInfo[] properties = toDetail.GetType().GetProperties();
                foreach (PropertyInfo prop in properties)
                {
                    // Each property gets its own try, so a getter that throws costs only that one
                    // pair and the rest are still written.
                    try
                    {
                        object propValue = prop.GetValue(toDetail, null);
                        System.Collections.ICollection propValueCollection = propValue as System.Collections.ICollection;
                        // Strings are not ICollection, so they fall through to a plain pair. Any
                        // collection becomes a child block named after the property, with one walk
                        // per element.
                        if (propValueCollection != null)
                        {
                            CustomInfo collectionEntity = new CustomInfo(prop.Name);
                            collectionEntity.nestingLevel = info.nestingLevel;

                            // Detect circular references. This does not get all circular references and is arbitrary but is
                            // probably needed to get the functionality just rolling...
                            if (collectionEntity.nestingLevel < 10)
                            {
                                collectionEntity.nestingLevel++;
                                foreach (object prop1 in propValueCollection)
                                {
                                    WriteProperties(collectionEntity, prop1);
                                }
                                collectionEntity.nestingLevel--;
                                // The child is attached only after all its elements have been
                                // walked.
                                info.AddInfo(collectionEntity);
                            }
                            else
                            {
                                info.AddNameValuePair(prop.Name, "<Exception detail excluded; property collection nesting level too deep.>");
                            }
                        }
                        else
                        {
                            info.AddNameValuePair(prop.Name, propValue);
                        }
                    }
                    catch (Exception ex)
                    {
                        // The getter's exception message takes the place of the value under the
                        // same property name.
                        info.AddNameValuePair(prop.Name, "Error getting value: '" + ex.Message + "'");
                    }
                }
            }
        }
        #endregion Private Methods

        #region utils

        protected static string GetAsString(object o)
        {
            if (o == null)
            {
                // This uses the same "[null]" placeholder that AddNameValuePair uses for null
                // values.
                return "[null]";
            }
            return o.ToString();
        }

        protected static string GetManagementObjectProperty(ManagementBaseObject managementObject, string propertyName)
        {
            object propertyValue = null;
            string returnString = null;
            try
            {
                // Any failure here, such as a property name the object does not have, is
                // swallowed. A missing property and a null value both return null.
                propertyValue = managementObject[propertyName];
                if (propertyValue != null)
                {
                    returnString = propertyValue.ToString();
                }
            }
            catch (Exception)
            {
            }
            return returnString;
        }
        #endregion utils
    }
}
