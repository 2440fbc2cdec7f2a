/*
 * Maps tax form-set ids to component names and to display names through three static dictionaries
 * that are filled on first use and then kept for the life of the process. The two hand-written
 * tables share the same form-set ids as keys, and each has its own builder guarded by a null check
 * so that it runs once. The third dictionary, from component name to display name, is derived from
 * the first two by joining them on the form-set id. Every public member first calls the builder it
 * needs, so callers need no set-up call and may use the members in any order. Lookups by form-set
 * id retry with "2011" replaced by "2012", so ids of that year resolve to the entries of the next.
 */
using System;
using System.Collections.Generic;



namespace Intuit.Tax.Installers.Setup
{
    /// <summary>
    /// All members are static, so the state below is shared by every caller in the process. The
    /// dictionaries start null, and a null value is what tells each builder that it has not yet
    /// run.
    /// </summary>
    public class eStoreMapping
    {
        /// <summary>
        /// Form-set id to component name, filled by BuildDeliveryMap; it is also the source of
        /// FormSets and of the reverse search in TryGetFSIDFromComponentName. The default comparer
        /// makes keys ordinal and case-sensitive, so "s2012alcorp" would not match "S2012ALCORP".
        /// </summary>
        private static Dictionary<string, string> eDeliveryMap;
        /// <summary>
        /// Form-set id to display name, filled by BuildDisplayNameMap; in the tables as written it
        /// has the same key set as eDeliveryMap, which lets BuildComponentMap give every component
        /// a display name.
        /// </summary>
        private static Dictionary<string, string> eDeliveryDisplayNameMap;
        /// <summary>
        /// Component name to display name, derived from the two maps above by BuildComponentMap
        /// rather than written by hand, so it changes only through edits to those two tables.
        /// </summary>
        private static Dictionary<string, string> eDeliveryComponentMap;

        /// <summary>
        /// Returns the live key collection of eDeliveryMap rather than a copy; since the map is not
        /// changed after it is built, this is stable, and it yields only "S2012..." ids, never the
        /// "2011" forms that the lookups also accept.
        /// </summary>
        public static IEnumerable<string> FormSets
        {
            get
            {
                // Without this call eDeliveryMap would still be null on first access, and reading
                // Keys would throw a NullReferenceException.
                BuildDeliveryMap();
                return eDeliveryMap.Keys;
            }
        }

        /// <summary>
        /// Tries the id as given, then once more with every "2011" replaced by "2012". Example:
        /// "S2011CA100" misses the first lookup, becomes "S2012CA100" and returns true with
        /// "wcacbpm". An id without "2011" is simply looked up twice with the same string. A null
        /// fsid throws ArgumentNullException from the first TryGetValue.
        /// </summary>
        public static bool TryGetComponentName(string fsid, out string componentName)
        {
            BuildDeliveryMap();
            // The short-circuit || keeps the second lookup from running when the first succeeds;
            // when the first fails, TryGetValue has set componentName to null and the second call
            // overwrites it either way.
            return eDeliveryMap.TryGetValue(fsid, out componentName) // Regular form set found in Eway
                    || eDeliveryMap.TryGetValue(fsid.Replace("2011", "2012"), out componentName); // TY11 form set mapped to TY12 in IEPE and Eway
        }

        /// <summary>
        /// Same two-step lookup as TryGetComponentName, against the display-name table: "S2011ZNY"
        /// misses, becomes "S2012ZNY" and yields "New York". On a miss in both steps displayName is
        /// left null and false is returned.
        /// </summary>
        public static bool TryGetDisplayName(string fsid, out string displayName)
        {
            BuildDisplayNameMap();
            return eDeliveryDisplayNameMap.TryGetValue(fsid, out displayName) // Regular form set found in Eway
                    || eDeliveryDisplayNameMap.TryGetValue(fsid.Replace("2011", "2012"), out displayName); // TY11 form set mapped to TY12 in IEPE and Eway

        }
        //Given the component name, find the Fsid, uses the key = value of eDeliveryMap
        public static bool TryGetFSIDFromComponentName(string componentName, out string fsid)
        {
            // Searches the values of eDeliveryMap one by one, so each call costs time in
            // proportion to the table size; no reverse dictionary is kept for this direction.
            BuildDeliveryMap();

            foreach (var fsidComponent in eDeliveryMap)
            {
                // String.CompareTo compares under the current culture, unlike the ordinal keys of
                // the dictionaries. Returning on the first zero is enough because the component
                // names in the table are all distinct, so at most one id can match. A null
                // componentName throws NullReferenceException here, since the built map always has
                // entries.
                if (componentName.CompareTo(fsidComponent.Value) == 0)
                {
                    // The id returned is the stored key, which always has the "2012" form:
                    // "walcbpm" gives "S2012ALCORP", never a "2011" id, even if the caller first
                    // looked it up with one.
                    fsid = fsidComponent.Key;
                    return true;
                }
            }
            // On no match fsid is set to an empty string rather than null, so callers that ignore
            // the return value still get a non-null string.
            fsid = "";
            return false;
        }

        /// <summary>
        /// Looks up a display name by component name through the derived map. Unlike the fsid
        /// lookups there is no year retry, so only component names present in eDeliveryMap match.
        /// Example: "wnyiper" returns "New York".
        /// </summary>
        public static bool TryGetDisplayNameFromComponent(string componentName, out string displayName)
        {
            // Only this builder is called because it builds both source tables itself before
            // joining them.
            BuildComponentMap();

            // Exact, case-sensitive match on the component name; a null name throws
            // ArgumentNullException.
            return eDeliveryComponentMap.TryGetValue(componentName, out displayName);
        }


        /// <summary>
        /// Joins the two tables on form-set id: for each id in eDeliveryMap it fetches the
        /// component name and the display name, and records the pair component name to display
        /// name.
        /// </summary>
        private static void BuildComponentMap()
        {
            // The null check makes later calls return at once, so the join runs once per process.
            if (eDeliveryComponentMap != null) //Optimized, do not want to build this more than once
            {
                return;
            }

            // Both source tables must exist before the loop header reads eDeliveryMap.Keys. The
            // lookups inside the loop would build them too, but they run only after the keys have
            // been read.
            BuildDeliveryMap();
            BuildDisplayNameMap();

            // The dictionary uses the default ordinal comparer, so component names are later
            // matched case-sensitively.
            eDeliveryComponentMap = new Dictionary<string, string>();

            // Keys come straight from eDeliveryMap, so the component lookup in the loop always
            // succeeds on its first step and the "2011" retry never comes into play here.
            foreach (string fsid in eDeliveryMap.Keys)
            {
                string componentName;
                string displayName;

                // An id without a display name is skipped, and its component would then get no
                // entry; with the tables as written both maps share the same keys, so none is
                // skipped. The && also means TryGetDisplayName runs only after a component name is
                // found.
                if (TryGetComponentName(fsid, out componentName) && TryGetDisplayName(fsid, out displayName))
                {
                    // Guards Add against a repeated component name, which would throw
                    // ArgumentException; if two ids ever shared one, the first enumerated would
                    // keep its display name. The current component names are all distinct, so
                    // every id produces an entry.
                    if (!eDeliveryComponentMap.ContainsKey(componentName))
                        eDeliveryComponentMap.Add(componentName, displayName);
                }
            }
        }

        /// <summary>
        /// Fills the form-set-to-component table with one pass of literal Add calls; each key may
        /// appear only once, because Add throws ArgumentException on a repeat.
        /// </summary>
        private static void BuildDeliveryMap()
        {
            
            // Once built, the table is never changed again, which is what lets FormSets hand out
            // its live key collection.
            if (eDeliveryMap != null) //Optimized, do not want to build this more than once
            {            
                return;
            }

            // The field is set before the adds, so it is non-null from here on and the check above
            // returns on any later call.
            eDeliveryMap = new Dictionary<string, string>();
            // The first group maps form sets to component names ending in "bpm". Keys follow no
            // single rule: some end in letters ("S2012ALP"), others in digits ("S2012CA565"). Each
            // pair therefore has to be listed, and each key must match its display-name entry
            // exactly.
            eDeliveryMap.Add("S2012ALCORP", "walcbpm");
            eDeliveryMap.Add("S2012ALSCORP", "walsbpm");
            eDeliveryMap.Add("S2012ALP", "walpbpm");
            eDeliveryMap.Add("S2012ARC", "warcbpm");
            eDeliveryMap.Add("S2012ARS", "warsbpm");
            eDeliveryMap.Add("S2012ARP", "warpbpm");

            eDeliveryMap.Add("S2012AZC", "wazcbpm");
            eDeliveryMap.Add("S2012AZS", "wazsbpm");
            eDeliveryMap.Add("S2012AZP", "wazpbpm");
            eDeliveryMap.Add("S2012AZF", "wazfbpm");

            // California has five entries here and five matching entries in BuildDisplayNameMap; a
            // new id added to only one of the two builders would leave BuildComponentMap without a
            // display name for it.
            eDeliveryMap.Add("S2012CA100", "wcacbpm");
            eDeliveryMap.Add("S2012CA100S", "wcasbpm");
            eDeliveryMap.Add("S2012CA565", "wcapbpm");
            eDeliveryMap.Add("S2012CA541", "wcafbpm");
            eDeliveryMap.Add("S2012CA568", "wcalbpm");

            eDeliveryMap.Add("S2012COC112", "wcocbpm");
            // Key "S2012FCOS" does not share the "S2012CO" prefix of the other Colorado entries,
            // so a search or edit by that prefix will miss it.
            eDeliveryMap.Add("S2012FCOS", "wcosbpm");
            eDeliveryMap.Add("S2012COP", "wcopbpm");
            eDeliveryMap.Add("S2012COF", "wcofbpm");

            eDeliveryMap.Add("S2012CT1120", "wctcbpm");
            eDeliveryMap.Add("S2012CT1120S", "wctsbpm");
            eDeliveryMap.Add("S2012CT1065", "wctpbpm");
            eDeliveryMap.Add("S2012CTF", "wctfbpm");

            eDeliveryMap.Add("S2012DCC", "wdccbpm");

            eDeliveryMap.Add("S2012DEC", "wdecbpm");

            eDeliveryMap.Add("S2012FL1120", "wflcbpm");
            eDeliveryMap.Add("S2012FL1065", "wflpbpm");
            // The Florida fiduciary key "S2012DR601C" likewise does not start with the state
            // letters; the display-name table shows which state each such key belongs to.
            eDeliveryMap.Add("S2012DR601C", "wflfbpm");

            eDeliveryMap.Add("S2012GA600", "wgacbpm");
            eDeliveryMap.Add("S2012GA600S", "wgasbpm");
            eDeliveryMap.Add("S2012GA700", "wgapbpm");
            eDeliveryMap.Add("S2012GAF", "wgafbpm");

            eDeliveryMap.Add("S2012HIC", "whicbpm");
            eDeliveryMap.Add("S2012HIP", "whipbpm");
            eDeliveryMap.Add("S2012HIS", "whisbpm");

            eDeliveryMap.Add("S2012IAC", "wiacbpm");
            eDeliveryMap.Add("S2012IAS", "wiasbpm");
            eDeliveryMap.Add("S2012IAP", "wiapbpm");
            eDeliveryMap.Add("S2012IAF", "wiafbpm");

            eDeliveryMap.Add("S2012ILC1120", "wilcbpm");
            eDeliveryMap.Add("S2012IL1120S", "wilsbpm");
            eDeliveryMap.Add("S2012ILP1065", "wilpbpm");
            eDeliveryMap.Add("S2012IL1041", "wilfbpm");

            eDeliveryMap.Add("S2012INC", "wincbpm");
            eDeliveryMap.Add("S2012INS", "winsbpm");
            eDeliveryMap.Add("S2012INP", "winpbpm");

            eDeliveryMap.Add("S2012KS120", "wkscbpm");
            eDeliveryMap.Add("S2012KS120S", "wkssbpm");
            eDeliveryMap.Add("S2012KSP", "wkspbpm");

            eDeliveryMap.Add("S2012KY720", "wkycbpm");
            eDeliveryMap.Add("S2012KYS", "wkysbpm");
            eDeliveryMap.Add("S2012KYP", "wkypbpm");

            eDeliveryMap.Add("S2012LA620", "wlacbpm");
            eDeliveryMap.Add("S2012LAP1065", "wlapbpm");

            eDeliveryMap.Add("S2012MA355A", "wmacbpm");
            eDeliveryMap.Add("S2012MAS", "wmasbpm");
            eDeliveryMap.Add("S2012MAP", "wmapbpm");
            eDeliveryMap.Add("S2012MAF", "wmafbpm");

            eDeliveryMap.Add("S2012MD500", "wmdcbpm");
            eDeliveryMap.Add("S2012MDO510", "wmdobpm");
            eDeliveryMap.Add("S2012MDF", "wmdfbpm");

            eDeliveryMap.Add("S2012MISBT", "wmiobpm");
            eDeliveryMap.Add("S2012MIF", "wmifbpm");

            eDeliveryMap.Add("S2012MNC", "wmncbpm");
            eDeliveryMap.Add("S2012MNS", "wmnsbpm");
            eDeliveryMap.Add("S2012MNP", "wmnpbpm");

            eDeliveryMap.Add("S2012MO1120", "wmocbpm");
            eDeliveryMap.Add("S2012MO1120S", "wmosbpm");
            eDeliveryMap.Add("S2012MOP", "wmopbpm");
            eDeliveryMap.Add("S2012MOF", "wmofbpm");

            eDeliveryMap.Add("S2012MSC", "wmscbpm");
            eDeliveryMap.Add("S2012MSP", "wmspbpm");
            eDeliveryMap.Add("S2012MSS", "wmssbpm");

            eDeliveryMap.Add("S2012NCC", "wnccbpm");
            eDeliveryMap.Add("S2012NCS", "wncsbpm");
            eDeliveryMap.Add("S2012NCP", "wncpbpm");

            eDeliveryMap.Add("S2012NEC", "wnecbpm");
            eDeliveryMap.Add("S2012NEP", "wnepbpm");
            eDeliveryMap.Add("S2012NES", "wnesbpm");

            eDeliveryMap.Add("S2012NHC", "wnhcbpm");
            eDeliveryMap.Add("S2012NHP", "wnhpbpm");

            eDeliveryMap.Add("S2012NMC", "wnmcbpm");
            eDeliveryMap.Add("S2012NMS", "wnmsbpm");
            eDeliveryMap.Add("S2012NMP", "wnmpbpm");

            eDeliveryMap.Add("S2012NJCORP", "wnjcbpm");
            eDeliveryMap.Add("S2012NJSCORP", "wnjsbpm");
            eDeliveryMap.Add("S2012NJPART", "wnjpbpm");
            eDeliveryMap.Add("S2012NJF", "wnjfbpm");

            // The New York City entries below have keys "S2012YCC3L" and "S2012NYCP204" and
            // component names starting "wyc", separate from the New York entries here.
            eDeliveryMap.Add("S2012NYCT3", "wnycbpm");
            eDeliveryMap.Add("S2012NYS", "wnysbpm");
            eDeliveryMap.Add("S2012NYP", "wnypbpm");
            eDeliveryMap.Add("S2012NYF", "wnyfbpm");

            eDeliveryMap.Add("S2012YCC3L", "wyccbpm");
            eDeliveryMap.Add("S2012NYCP204", "wycpbpm");

            eDeliveryMap.Add("S2012OH120", "wohcbpm");
            eDeliveryMap.Add("S2012OH1120S", "wohsbpm");

            eDeliveryMap.Add("S2012OKC", "wokcbpm");
            eDeliveryMap.Add("S2012OKS", "woksbpm");
            eDeliveryMap.Add("S2012OKP", "wokpbpm");
            eDeliveryMap.Add("S2012OKF", "wokfbpm");

            eDeliveryMap.Add("S2012ORC", "worcbpm");
            eDeliveryMap.Add("S2012ORS", "worsbpm");
            eDeliveryMap.Add("S2012ORP", "worpbpm");

            eDeliveryMap.Add("S2012PA101", "wpacbpm");
            eDeliveryMap.Add("S2012PA20S", "wpasbpm");
            eDeliveryMap.Add("S2012PA65", "wpapbpm");
            eDeliveryMap.Add("S2012PAF", "wpafbpm");

            eDeliveryMap.Add("S2012RIC", "wricbpm");
            eDeliveryMap.Add("S2012RIS", "wrisbpm");

            eDeliveryMap.Add("S2012SC1120", "wsccbpm");
            eDeliveryMap.Add("S2012SCS", "wscsbpm");
            eDeliveryMap.Add("S2012SCP", "wscpbpm");

            // Tennessee and Texas each have a single entry, which the display-name table shows as
            // covering several entity types.
            eDeliveryMap.Add("S2012TNO", "wtncbpm");

            eDeliveryMap.Add("S2012TXC", "wtxcbpm");

            eDeliveryMap.Add("S2012UTC", "wutcbpm");
            eDeliveryMap.Add("S2012UTP", "wutpbpm");
            eDeliveryMap.Add("S2012UTS", "wutsbpm");

            eDeliveryMap.Add("S2012VAC", "wvacbpm");
            eDeliveryMap.Add("S2012VAS500S", "wvasbpm");
            eDeliveryMap.Add("S2012VAP", "wvapbpm");
            eDeliveryMap.Add("S2012VAF", "wvafbpm");

            eDeliveryMap.Add("S2012WIC", "wwicbpm");
            eDeliveryMap.Add("S2012WIS", "wwisbpm");
            eDeliveryMap.Add("S2012WIP", "wwipbpm");
            eDeliveryMap.Add("S2012WIF", "wwifbpm");
            eDeliveryMap.Add("S2012WIO", "wwiobpm");

            //State IEPE!!!

            eDeliveryMap.Add("S2012ZAL", "waliper");
            // The entry just above and those below form the second group, whose component names
            // end in "iper" and whose display names are plain state names. Most keys here start
            // "S2012Z", but six (COI, DEI, IAI, MOI, MSI, OHI) do not.
            eDeliveryMap.Add("S2012ZAR", "wariper");
            eDeliveryMap.Add("S2012ZAZ", "waziper");
            eDeliveryMap.Add("S2012ZCA", "wcaiper");
            eDeliveryMap.Add("S2012COI", "wcoiper");
            eDeliveryMap.Add("S2012ZCT", "wctiper");
            eDeliveryMap.Add("S2012ZDC", "wdciper");
            eDeliveryMap.Add("S2012DEI", "wdeiper");
            eDeliveryMap.Add("S2012ZFL", "wfliper");
            eDeliveryMap.Add("S2012ZGA", "wgaiper");
            eDeliveryMap.Add("S2012ZHI", "whiiper");
            eDeliveryMap.Add("S2012IAI", "wiaiper");
            eDeliveryMap.Add("S2012ZID", "widiper");
            eDeliveryMap.Add("S2012ZIL", "wiliper");
            eDeliveryMap.Add("S2012ZIN", "winiper");
            eDeliveryMap.Add("S2012ZKS", "wksiper");
            eDeliveryMap.Add("S2012ZKY", "wkyiper");
            eDeliveryMap.Add("S2012ZLA", "wlaiper");
            eDeliveryMap.Add("S2012ZMA", "wmaiper");
            eDeliveryMap.Add("S2012ZMD", "wmdiper");
            eDeliveryMap.Add("S2012ZME", "wmeiper");
            eDeliveryMap.Add("S2012ZMI", "wmiiper");
            eDeliveryMap.Add("S2012ZMN", "wmniper");
            eDeliveryMap.Add("S2012MOI", "wmoiper");
            eDeliveryMap.Add("S2012MSI", "wmsiper");

            eDeliveryMap.Add("S2012ZMT", "wmtiper");
            eDeliveryMap.Add("S2012ZNC", "wnciper");
            eDeliveryMap.Add("S2012ZND", "wndiper");
            eDeliveryMap.Add("S2012ZNE", "wneiper");
            eDeliveryMap.Add("S2012ZNH", "wnhiper");
            eDeliveryMap.Add("S2012ZNJ", "wnjiper");
            eDeliveryMap.Add("S2012ZNM", "wnmiper");
            eDeliveryMap.Add("S2012ZNY", "wnyiper");
            eDeliveryMap.Add("S2012OHI", "wohiper");
            eDeliveryMap.Add("S2012ZOK", "wokiper");
            eDeliveryMap.Add("S2012ZOR", "woriper");
            eDeliveryMap.Add("S2012ZPA", "wpaiper");
            eDeliveryMap.Add("S2012ZRI", "wriiper");
            eDeliveryMap.Add("S2012ZSC", "wsciper");
            eDeliveryMap.Add("S2012ZTN", "wtniper");
            eDeliveryMap.Add("S2012ZUT", "wutiper");
            eDeliveryMap.Add("S2012ZVA", "wvaiper");
            eDeliveryMap.Add("S2012ZVT", "wvtiper");
            eDeliveryMap.Add("S2012ZWI", "wwiiper");
            eDeliveryMap.Add("S2012ZWV", "wwviper");
        }


        /// <summary>
        /// Fills the form-set-to-display-name table the same way as BuildDeliveryMap: once, guarded
        /// by a null check, with every key unique. Keys must match those in BuildDeliveryMap
        /// character for character for BuildComponentMap to pair them.
        /// </summary>
        private static void BuildDisplayNameMap()
        {
            if (eDeliveryDisplayNameMap != null) //Optimized, do not want to build this more than once
            {
                return;
            }

            eDeliveryDisplayNameMap = new Dictionary<string, string>();

            // Within each state the entries are sorted by display name, not by key, so the order
            // differs from BuildDeliveryMap; only the keys matter for lookups.
            eDeliveryDisplayNameMap.Add("S2012ALCORP", "Alabama Corporation");
            eDeliveryDisplayNameMap.Add("S2012ALP", "Alabama Partnership");
            eDeliveryDisplayNameMap.Add("S2012ALSCORP", "Alabama S-Corporation");

            eDeliveryDisplayNameMap.Add("S2012AZC", "Arizona Corporation");
            eDeliveryDisplayNameMap.Add("S2012AZF", "Arizona Fiduciary");
            eDeliveryDisplayNameMap.Add("S2012AZP", "Arizona Partnership");
            eDeliveryDisplayNameMap.Add("S2012AZS", "Arizona S-Corporation");

            eDeliveryDisplayNameMap.Add("S2012ARC", "Arkansas Corporation");
            eDeliveryDisplayNameMap.Add("S2012ARP", "Arkansas Partnership");
            eDeliveryDisplayNameMap.Add("S2012ARS", "Arkansas S-Corporation");

            eDeliveryDisplayNameMap.Add("S2012CA100", "California Corporation");
            eDeliveryDisplayNameMap.Add("S2012CA541", "California Fiduciary");
            eDeliveryDisplayNameMap.Add("S2012CA568", "California LLC");
            eDeliveryDisplayNameMap.Add("S2012CA565", "California Partnership");
            eDeliveryDisplayNameMap.Add("S2012CA100S", "California S-Corporation");

            eDeliveryDisplayNameMap.Add("S2012COC112", "Colorado Corporation");
            eDeliveryDisplayNameMap.Add("S2012COF", "Colorado Fiduciary");
            eDeliveryDisplayNameMap.Add("S2012COP", "Colorado Partnership");
            eDeliveryDisplayNameMap.Add("S2012FCOS", "Colorado S-Corporation");

            eDeliveryDisplayNameMap.Add("S2012CT1120", "Connecticut Corporation");
            eDeliveryDisplayNameMap.Add("S2012CTF", "Connecticut Fiduciary");
            eDeliveryDisplayNameMap.Add("S2012CT1065", "Connecticut Partnership");
            eDeliveryDisplayNameMap.Add("S2012CT1120S", "Connecticut S-Corporation");

            eDeliveryDisplayNameMap.Add("S2012DEC", "Delaware Corporation");

            // Some display names cover several entity types under one id, e.g. "District of
            // Columbia Corp/S-Corp", matching the single component entry for that id in
            // BuildDeliveryMap.
            eDeliveryDisplayNameMap.Add("S2012DCC", "District of Columbia Corp/S-Corp");

            eDeliveryDisplayNameMap.Add("S2012FL1120", "Florida Corp/S-Corp");
            eDeliveryDisplayNameMap.Add("S2012DR601C", "Florida Fiduciary");
            eDeliveryDisplayNameMap.Add("S2012FL1065", "Florida Partnership");

            eDeliveryDisplayNameMap.Add("S2012GA600", "Georgia Corporation");
            eDeliveryDisplayNameMap.Add("S2012GAF", "Georgia Fiduciary");
            eDeliveryDisplayNameMap.Add("S2012GA700", "Georgia Partnership");
            eDeliveryDisplayNameMap.Add("S2012GA600S", "Georgia S-Corporation");

            eDeliveryDisplayNameMap.Add("S2012HIC", "Hawaii Corporation");
            eDeliveryDisplayNameMap.Add("S2012HIP", "Hawaii Partnership");
            eDeliveryDisplayNameMap.Add("S2012HIS", "Hawaii S-Corporation");

            eDeliveryDisplayNameMap.Add("S2012ILC1120", "Illinois Corporation");
            eDeliveryDisplayNameMap.Add("S2012IL1041", "Illinois Fiduciary");
            eDeliveryDisplayNameMap.Add("S2012ILP1065", "Illinois Partnership");
            eDeliveryDisplayNameMap.Add("S2012IL1120S", "Illinois S-Corporation");

            eDeliveryDisplayNameMap.Add("S2012INC", "Indiana Corporation");
            eDeliveryDisplayNameMap.Add("S2012INP", "Indiana Partnership");
            eDeliveryDisplayNameMap.Add("S2012INS", "Indiana S-Corporation");

            eDeliveryDisplayNameMap.Add("S2012IAC", "Iowa Corporation");
            eDeliveryDisplayNameMap.Add("S2012IAF", "Iowa Fiduciary");
            eDeliveryDisplayNameMap.Add("S2012IAP", "Iowa Partnership");
            eDeliveryDisplayNameMap.Add("S2012IAS", "Iowa S-Corporation");

            eDeliveryDisplayNameMap.Add("S2012KS120", "Kansas Corporation");
            eDeliveryDisplayNameMap.Add("S2012KSP", "Kansas Partnership");
            eDeliveryDisplayNameMap.Add("S2012KS120S", "Kansas S-Corporation");


            eDeliveryDisplayNameMap.Add("S2012KY720", "Kentucky Corporation");
            eDeliveryDisplayNameMap.Add("S2012KYP", "Kentucky Partnership");
            eDeliveryDisplayNameMap.Add("S2012KYS", "Kentucky S-Corporation");

            eDeliveryDisplayNameMap.Add("S2012LA620", "Louisiana Corp/S-Corp");
            eDeliveryDisplayNameMap.Add("S2012LAP1065", "Louisiana Partnership");

            eDeliveryDisplayNameMap.Add("S2012MD500", "Maryland Corporation");
            eDeliveryDisplayNameMap.Add("S2012MDF", "Maryland Fiduciary");
            eDeliveryDisplayNameMap.Add("S2012MDO510", "Maryland S-Corp/Part/LLC");

            eDeliveryDisplayNameMap.Add("S2012MA355A", "Massachusetts Corporation");
            eDeliveryDisplayNameMap.Add("S2012MAF", "Massachusetts Fiduciary");
            eDeliveryDisplayNameMap.Add("S2012MAP", "Massachusetts Partnership");
            eDeliveryDisplayNameMap.Add("S2012MAS", "Massachusetts S-Corporation");

            eDeliveryDisplayNameMap.Add("S2012MISBT", "Michigan Corp/SCorp/Part/Fid/SBT");
            eDeliveryDisplayNameMap.Add("S2012MIF", "Michigan Fiduciary");

            eDeliveryDisplayNameMap.Add("S2012MNC", "Minnesota Corporation");
            eDeliveryDisplayNameMap.Add("S2012MNP", "Minnesota Partnership");
            eDeliveryDisplayNameMap.Add("S2012MNS", "Minnesota S-Corporation");

            eDeliveryDisplayNameMap.Add("S2012MSC", "Mississippi Corporation");
            eDeliveryDisplayNameMap.Add("S2012MSP", "Mississippi Partnership");
            eDeliveryDisplayNameMap.Add("S2012MSS", "Mississippi S-Corporation");

            eDeliveryDisplayNameMap.Add("S2012MO1120", "Missouri Corporation");
            eDeliveryDisplayNameMap.Add("S2012MOF", "Missouri Fiduciary");
            eDeliveryDisplayNameMap.Add("S2012MOP", "Missouri Partnership");
            eDeliveryDisplayNameMap.Add("S2012MO1120S", "Missouri S-Corporation");

            eDeliveryDisplayNameMap.Add("S2012NEC", "Nebraska Corporation");
            eDeliveryDisplayNameMap.Add("S2012NEP", "Nebraska Partnership");
            eDeliveryDisplayNameMap.Add("S2012NES", "Nebraska S-Corporation");

            eDeliveryDisplayNameMap.Add("S2012NHC", "New Hampshire Corp/S-Corp");
            eDeliveryDisplayNameMap.Add("S2012NHP", "New Hampshire Partnership");

            eDeliveryDisplayNameMap.Add("S2012NJCORP", "New Jersey Corporation");
            eDeliveryDisplayNameMap.Add("S2012NJF", "New Jersey Fiduciary");
            eDeliveryDisplayNameMap.Add("S2012NJPART", "New Jersey Partnership");
            eDeliveryDisplayNameMap.Add("S2012NJSCORP", "New Jersey S-Corporation");

            eDeliveryDisplayNameMap.Add("S2012NMC", "New Mexico Corporation");
            eDeliveryDisplayNameMap.Add("S2012NMP", "New Mexico Partnership");
            eDeliveryDisplayNameMap.Add("S2012NMS", "New Mexico S-Corporation");

            // New York City ids sort ahead of New York ids here because the display names are
            // sorted. TryGetDisplayName("S2011YCC3L") retries as "S2012YCC3L" and returns "New
            // York City Corp/S-Corp".
            eDeliveryDisplayNameMap.Add("S2012YCC3L", "New York City Corp/S-Corp");
            eDeliveryDisplayNameMap.Add("S2012NYCP204", "New York City Partnership");
            eDeliveryDisplayNameMap.Add("S2012NYCT3", "New York Corporation");
            eDeliveryDisplayNameMap.Add("S2012NYF", "New York Fiduciary");
            eDeliveryDisplayNameMap.Add("S2012NYP", "New York Partnership");
            eDeliveryDisplayNameMap.Add("S2012NYS", "New York S-Corporation");

            eDeliveryDisplayNameMap.Add("S2012NCC", "North Carolina Corporation");
            eDeliveryDisplayNameMap.Add("S2012NCP", "North Carolina Partnership");
            eDeliveryDisplayNameMap.Add("S2012NCS", "North Carolina S-Corporation");

            eDeliveryDisplayNameMap.Add("S2012OH120", "Ohio Corporation");
            eDeliveryDisplayNameMap.Add("S2012OH1120S", "Ohio S-Corp/Part");

            eDeliveryDisplayNameMap.Add("S2012OKC", "Oklahoma Corporation");
            eDeliveryDisplayNameMap.Add("S2012OKF", "Oklahoma Fiduciary");
            eDeliveryDisplayNameMap.Add("S2012OKP", "Oklahoma Partnership");
            eDeliveryDisplayNameMap.Add("S2012OKS", "Oklahoma S-Corporation");

            eDeliveryDisplayNameMap.Add("S2012ORC", "Oregon Corporation");
            eDeliveryDisplayNameMap.Add("S2012ORP", "Oregon Partnership");
            eDeliveryDisplayNameMap.Add("S2012ORS", "Oregon S-Corporation");

            eDeliveryDisplayNameMap.Add("S2012PA101", "Pennsylvania Corporation");
            eDeliveryDisplayNameMap.Add("S2012PAF", "Pennsylvania Fiduciary");
            eDeliveryDisplayNameMap.Add("S2012PA65", "Pennsylvania Partnership");
            eDeliveryDisplayNameMap.Add("S2012PA20S", "Pennsylvania S-Corporation");

            eDeliveryDisplayNameMap.Add("S2012RIC", "Rhode Island Corporation");
            eDeliveryDisplayNameMap.Add("S2012RIS", "Rhode Island S-Corporation");

            eDeliveryDisplayNameMap.Add("S2012SC1120", "South Carolina Corporation");
            eDeliveryDisplayNameMap.Add("S2012SCP", "South Carolina Partnership");
            eDeliveryDisplayNameMap.Add("S2012SCS", "South Carolina S-Corporation");

            eDeliveryDisplayNameMap.Add("S2012TNO", "Tennessee Corp/S-Corp"); 

            eDeliveryDisplayNameMap.Add("S2012TXC", "Texas Corp/S-Corp/Part");

            eDeliveryDisplayNameMap.Add("S2012UTC", "Utah Corporation");
            eDeliveryDisplayNameMap.Add("S2012UTP", "Utah Partnership");
            eDeliveryDisplayNameMap.Add("S2012UTS", "Utah S-Corporation");

            eDeliveryDisplayNameMap.Add("S2012VAC", "Virginia Corporation");
            eDeliveryDisplayNameMap.Add("S2012VAF", "Virginia Fiduciary");
            eDeliveryDisplayNameMap.Add("S2012VAP", "Virginia Partnership");
            eDeliveryDisplayNameMap.Add("S2012VAS500S", "Virginia S-Corporation");

            eDeliveryDisplayNameMap.Add("S2012WIC", "Wisconsin Corporation");
            eDeliveryDisplayNameMap.Add("S2012WIF", "Wisconsin Fiduciary");
            eDeliveryDisplayNameMap.Add("S2012WIO", "Wisconsin Multi-state");
            eDeliveryDisplayNameMap.Add("S2012WIP", "Wisconsin Partnership");
            eDeliveryDisplayNameMap.Add("S2012WIS", "Wisconsin S-Corporation");

            //State IEPE!!!

            eDeliveryDisplayNameMap.Add("S2012ZAL", "Alabama");
            // Second group, matching the second group of BuildDeliveryMap key for key. The display
            // name here is just the state, so TryGetDisplayNameFromComponent("wariper") returns
            // "Arkansas".
            eDeliveryDisplayNameMap.Add("S2012ZAR", "Arkansas");
            eDeliveryDisplayNameMap.Add("S2012ZAZ", "Arizona");
            eDeliveryDisplayNameMap.Add("S2012ZCA", "California");
            eDeliveryDisplayNameMap.Add("S2012COI", "Colorado");
            eDeliveryDisplayNameMap.Add("S2012ZCT", "Connecticut");
            eDeliveryDisplayNameMap.Add("S2012ZDC", "District Of Columbia");
            eDeliveryDisplayNameMap.Add("S2012DEI", "Delaware");
            eDeliveryDisplayNameMap.Add("S2012ZFL", "Florida");
            eDeliveryDisplayNameMap.Add("S2012ZGA", "Georgia");
            eDeliveryDisplayNameMap.Add("S2012ZHI", "Hawaii");
            eDeliveryDisplayNameMap.Add("S2012IAI", "Iowa");
            eDeliveryDisplayNameMap.Add("S2012ZID", "Idaho");
            eDeliveryDisplayNameMap.Add("S2012ZIL", "Illinois");
            eDeliveryDisplayNameMap.Add("S2012ZIN", "Indiana");
            eDeliveryDisplayNameMap.Add("S2012ZKS", "Kansas");
            eDeliveryDisplayNameMap.Add("S2012ZKY", "Kentucky");
            eDeliveryDisplayNameMap.Add("S2012ZLA", "Louisiana");
            eDeliveryDisplayNameMap.Add("S2012ZMA", "Massachusetts");
            eDeliveryDisplayNameMap.Add("S2012ZMD", "Maryland");
            eDeliveryDisplayNameMap.Add("S2012ZME", "Maine");
            eDeliveryDisplayNameMap.Add("S2012ZMI", "Michigan");
            eDeliveryDisplayNameMap.Add("S2012ZMN", "Minnesota");
            // The keys in this group that lack the "Z", such as "S2012MOI", must also match
            // BuildDeliveryMap exactly; otherwise BuildComponentMap skips them.
            eDeliveryDisplayNameMap.Add("S2012MOI", "Missouri");
            eDeliveryDisplayNameMap.Add("S2012MSI", "Mississippi");
            eDeliveryDisplayNameMap.Add("S2012ZMT", "Montana");
            eDeliveryDisplayNameMap.Add("S2012ZNC", "North Carolina");
            eDeliveryDisplayNameMap.Add("S2012ZND", "North Dakota");
            eDeliveryDisplayNameMap.Add("S2012ZNE", "Nebraska");
            eDeliveryDisplayNameMap.Add("S2012ZNH", "New Hampshire");
            eDeliveryDisplayNameMap.Add("S2012ZNJ", "New Jersey");
            eDeliveryDisplayNameMap.Add("S2012ZNM", "New Mexico");
            eDeliveryDisplayNameMap.Add("S2012ZNY", "New York");
            eDeliveryDisplayNameMap.Add("S2012OHI", "Ohio");
            eDeliveryDisplayNameMap.Add("S2012ZOK", "Oklahoma");
            eDeliveryDisplayNameMap.Add("S2012ZOR", "Oregon");
            eDeliveryDisplayNameMap.Add("S2012ZPA", "Pennsylvania");
            eDeliveryDisplayNameMap.Add("S2012ZRI", "Rhode Island");
            eDeliveryDisplayNameMap.Add("S2012ZSC", "South Carolina");
            eDeliveryDisplayNameMap.Add("S2012ZTN", "Tennessee");
            eDeliveryDisplayNameMap.Add("S2012ZUT", "Utah");
            eDeliveryDisplayNameMap.Add("S2012ZVA", "Virginia");
            eDeliveryDisplayNameMap.Add("S2012ZVT", "Vermont");
            eDeliveryDisplayNameMap.Add("S2012ZWI", "Wisconsin");
            // Last entry. After this the table is complete, and because the guard checks only for
            // null, it is never rebuilt or extended at run time.
            eDeliveryDisplayNameMap.Add("S2012ZWV", "West Virginia");
        }
    }
}
