// Stand-in for SharePoint's web front end: a web part page, the list item form page and the handler that
// serves the store's files at their URLs.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using Microsoft.SharePoint;
using Microsoft.SharePoint.WebControls;

namespace WebFrontEnd
{
    // WebPartPage.aspx?part=Type.Name&part=...&Property=value: the parts named, with the properties that
    // SharePoint's tool pane would store, and each provider's connection point joined to a consumer's;
    // &control=~/_CONTROLTEMPLATES/... adds a control template, as a master page's delegate control does.
    public class WebPartPage : Page
    {
        protected PartZone Zone;

        protected override void OnInit(EventArgs e)
        {
            base.OnInit(e);
            List<WebPart> parts = new List<WebPart>();
            foreach (string name in Request.QueryString.GetValues("part") ?? new string[0])
            {
                WebPart part = (WebPart)Activator.CreateInstance(Type.GetType(name + ", Parts", true));
                part.ID = "WebPart" + parts.Count;
                // Every query key that matches a writable property is applied to every part that
                // has it; SharePoint stores properties per web part and only personalizable ones.
                foreach (string key in Request.QueryString.AllKeys)
                {
                    PropertyInfo property = part.GetType().GetProperty(key);
                    if (property != null && property.CanWrite)
                    {
                        property.SetValue(part, Convert.ChangeType(Request.QueryString[key], property.PropertyType), null);
                    }
                }
                parts.Add(part);
                Zone.Controls.Add(part);
            }
            // Every provider point is joined to every consumer point that takes its interface,
            // whereas SharePoint joins only the connections that were set up on the page.
            Connect(parts);
            foreach (string path in Request.QueryString.GetValues("control") ?? new string[0])
            {
                Zone.Controls.Add(LoadControl(path));
            }
        }

        // Mono has no connection attributes: a provider's point takes no parameter and returns an
        // interface; a consumer's point takes that interface.
        private static void Connect(List<WebPart> parts)
        {
            const BindingFlags declared = BindingFlags.Public | BindingFlags.Instance | BindingFlags.DeclaredOnly;
            foreach (WebPart provider in parts)
            {
                foreach (MethodInfo point in provider.GetType().GetMethods(declared).Where(m => m.ReturnType.IsInterface && m.GetParameters().Length == 0))
                {
                    foreach (WebPart consumer in parts.Where(p => p != provider))
                    {
                        foreach (MethodInfo consumerPoint in consumer.GetType().GetMethods(declared)
                            .Where(m => m.GetParameters().Length == 1 && m.GetParameters()[0].ParameterType == point.ReturnType))
                        {
                            consumerPoint.Invoke(consumer, new[] { point.Invoke(provider, null) });
                        }
                    }
                }
            }
        }
    }

    // Renders each web part's own output and child controls: Mono's WebPart.Render throws.
    public class PartZone : Control
    {
        protected override void Render(HtmlTextWriter writer)
        {
            foreach (Control part in Controls)
            {
                writer.Write("<div class=\"webpart\" id=\"" + part.ClientID + "\">");
                StringWriter own = new StringWriter();
                try
                {
                    part.RenderControl(new HtmlTextWriter(own));
                    writer.Write(own.ToString());
                }
                catch (NotImplementedException)
                {
                    writer.Write(own.ToString());
                    foreach (Control child in part.Controls)
                    {
                        child.RenderControl(writer);
                    }
                }
                writer.Write("</div>");
            }
        }
    }

    // ItemForm.aspx?List=title&ID=id&Mode=Display|Edit: each custom field of the item through its
    // field's FieldRenderingControl; Save writes the controls' values to the item.
    public class ItemForm : Page
    {
        protected PlaceHolder Fields;
        protected Button Save;
        private List<BaseFieldControl> controls = new List<BaseFieldControl>();
        private SPListItem item;

        protected override void OnInit(EventArgs e)
        {
            base.OnInit(e);
            SPList list = SPContext.Current.Web.Lists[Request.QueryString["List"]];
            item = list.Items.First(i => i.ID == int.Parse(Request.QueryString["ID"]));
            SPControlMode mode = (SPControlMode)Enum.Parse(typeof(SPControlMode), Request.QueryString["Mode"] ?? "Display");
            foreach (SPField field in list.Fields.Where(f => f.GetType() != typeof(SPField)))
            {
                BaseFieldControl control = field.FieldRenderingControl;
                control.Field = field;
                control.ListItem = item;
                control.ControlMode = mode;
                control.ID = field.InternalName;
                controls.Add(control);
                Fields.Controls.Add(new LiteralControl(field.InternalName + ": "));
                Fields.Controls.Add(control);
            }
            Save.Visible = mode == SPControlMode.Edit;
            Save.Click += delegate
            {
                // Values are written without running the field controls' validation, which
                // SharePoint's form runs before saving.
                controls.ForEach(c => item[c.FieldName] = c.Value);
                item.Update();
            };
        }
    }

    public class StoreFileHandler : IHttpHandler
    {
        public bool IsReusable { get { return false; } }

        public void ProcessRequest(HttpContext context)
        {
            string url = HttpUtility.UrlDecode(context.Request.Url.GetLeftPart(UriPartial.Path));
            SPListItem file = new SPSite(url.Substring(0, url.IndexOf('/', 8))).AllWebs.SelectMany(w => w.Lists).SelectMany(l => l.Items)
                .FirstOrDefault(i => string.Equals(i.ParentList.ParentWeb.Url + "/" + i.Url, url, StringComparison.OrdinalIgnoreCase));
            if (file == null)
            {
                throw new HttpException(404, "Not found: " + url);
            }
            context.Response.ContentType = MimeMapping.GetMimeMapping(url);
            context.Response.BinaryWrite(Convert.FromBase64String(file.El.Value));
        }
    }
}
