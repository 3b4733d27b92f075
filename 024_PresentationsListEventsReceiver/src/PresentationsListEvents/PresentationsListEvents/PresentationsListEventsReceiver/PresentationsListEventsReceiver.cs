/*
 * Logs viewer comments on items in the list titled "Presentations" into a "History" field, then
 * clears the comment field and saves the item. When an item is added, the History field is
 * overwritten with one entry. When an item is updated, a new entry is placed in front of the
 * existing history.
 */
using System; using System.Security.Permissions; using Microsoft.SharePoint; using Microsoft.SharePoint.Workflow; using Microsoft.SharePoint.Utilities;

namespace PresentationsListEvents.PresentationsListEventsReceiver { public class PresentationsListEventsReceiver : SPItemEventReceiver { public override void ItemAdded(SPItemEventProperties properties) { base.ItemAdding(properties);

        	if (properties.List.Title != "Presentations") return;

        	SPListItem item = properties.ListItem;

        	// The user field text is split on '#' and element 1 is kept, so "7;#Name" gives
        	// "Name".
        	item["History"] = string.Format(
                    "Time:{0} \n User: {1}\n Title:{2}\n Comments:{3}\n",
                    item["Modified"],
                    item["Modified By"].ToString().Split('#')[1],
                    item["Title"],
                    item["ViewerComments"]
                );
        	
        	item["ViewerComments"] = string.Empty;

        	// Turning event firing off stops this Update from raising ItemUpdated again, which
        	// would add another entry each time.
        	this.EventFiringEnabled = false;
            item.Update();
        	this.EventFiringEnabled = true;		
        }

        public override void ItemUpdated(SPItemEventProperties properties) { base.ItemUpdating(properties);
            
        	if (properties.List.Title != "Presentations") return;

			

        	SPListItem item = properties.ListItem;
        	    
           	// Newest entry first, with a blank line before the older history.
           	item["History"] = string.Format(
                    "Time:{0} \n User: {1}\n Title:{2}\n Comments:{3}\n\n {4}",
                    item["Modified"],
                    item["Modified By"].ToString().Split('#')[1],
                    item["Title"],
                    item["ViewerComments"],
        			item["History"]
                );
        	
        	
        	item["ViewerComments"] = string.Empty;
            this.EventFiringEnabled = false;
            item.Update();
        	this.EventFiringEnabled = true;		
        }
    }
 }
