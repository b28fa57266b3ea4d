/*
 * Loads a COLLADA XML file and reads the names of its scene nodes, either as a flat list or as a
 * nested tree of hashtables. NodeList collects every element named "node" anywhere in the
 * document. NodeTree starts from the top-level nodes of each visual scene and recurses through
 * PopulateNodeHierarchy. In the tree, leaf nodes map to null rather than to empty tables, and a
 * node without a name attribute is dropped together with its whole subtree.
 */
using System.Collections;
using System.Collections.Generic;
using System.Xml;

namespace Skinny.ToolsCommon
{
    public class Collada
    {
        XmlDocument _doc;
        /// <summary>
        /// Binds the prefix "ns" to the COLLADA schema namespace so the XPath queries can match the
        /// document's namespaced elements.
        /// </summary>
        XmlNamespaceManager _nsmgr;

        public Collada(string file)
        {
            _doc = new XmlDocument();
            // With no resolver, external DTDs or entities that the file refers to are not fetched
            // during Load.
            _doc.XmlResolver = null;
            _doc.Load(file);

            _nsmgr = new XmlNamespaceManager(_doc.NameTable);
            _nsmgr.AddNamespace("ns", "http://www.collada.org/2005/11/COLLADASchema");
        }

        public List<string> NodeList()
        {
            if (_doc==null)
            {
                return null;
            }

            List<string> node_names = new List<string>();
            // Matches at any depth, in document order, so nested nodes are included and duplicate
            // names are kept.
            XmlNodeList nodes = _doc.GetElementsByTagName("node");
            for (int i = 0; i < nodes.Count; i++)
            {
                XmlNode attrs = nodes[i].Attributes.GetNamedItem("name");
                if (attrs != null)
                {
                    node_names.Add(attrs.Value);
                }
            }

            return node_names;
        }

        /// <summary>
        /// Returns a table from each named direct child node to its own subtree, or null when there
        /// are none; e.g. a node with children B and C, where C holds D, gives {B: null, C: {D:
        /// null}}.
        /// </summary>
        Hashtable PopulateNodeHierarchy(XmlNode n)
        {
            Hashtable node = new Hashtable();

            XmlNodeList children = n.SelectNodes("ns:node", _nsmgr);
            for (int i = 0; i < children.Count; i++)
            {
                XmlNode attrs = children[i].Attributes.GetNamedItem("name");
                if (attrs != null)
                {
                    // A later sibling with the same name replaces the earlier one in the table.
                    node[attrs.Value] = PopulateNodeHierarchy(children[i]);
                }
            }

            if (node.Count == 0)
            {
                return null;
            }

            return node;
        }

        public Hashtable NodeTree()
        {
            if (_doc == null)
            {
                return null;
            }

            Hashtable top = new Hashtable();

            // Only nodes directly under a visual_scene become roots, and the roots of several
            // scenes share one table.
            XmlNodeList nodes = _doc.SelectNodes("/ns:COLLADA/ns:library_visual_scenes/ns:visual_scene/ns:node", _nsmgr);
            for (int i = 0; i < nodes.Count; i++)
            {
                XmlNode attrs = nodes[i].Attributes.GetNamedItem("name");
                if (attrs != null)
                {
                    top[attrs.Value]=PopulateNodeHierarchy(nodes[i]);
                }
            }

            // Returns an empty table when there are no named roots, unlike PopulateNodeHierarchy,
            // which returns null.
            return top;
        }

    }

    
    
}
