/*
 * Builds a two-level Electronics term hierarchy in a named managed metadata term store and commits
 * it.
 */
using Microsoft.SharePoint;
using Microsoft.SharePoint.Taxonomy;

namespace ManagedMetadataAPIDemo
{
class Program
{
static void Main(string[] args)
{
using (SPSite site = new SPSite("http://sharepoint.example/"))
{
TaxonomySession session = new TaxonomySession(site);
TermStore termStore = session.TermStores["My Managed Metadata Service"];
if (termStore != null)
{
Group group = termStore.CreateGroup("Products");
TermSet termSet = group.CreateTermSet("Electronics");
// 1033 is the LCID for English (United States), the language of each term label.
Term airconditioner = termSet.CreateTerm("Air Conditioner", 1033);
Term split = airconditioner.CreateTerm("Split", 1033);
Term window = airconditioner.CreateTerm("Window", 1033);
Term television = termSet.CreateTerm("Television", 1033);
Term lcd = television.CreateTerm("LCD", 1033);
Term plasma = television.CreateTerm("Plasma", 1033);
// Created items stay pending until this commit saves them to the term store.
termStore.CommitAll();
}
}
}
}
}
