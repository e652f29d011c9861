// Client helpers that the tsbPay pages' scripts call (MyLibraryJs.JqPluginExt): a page opens another
// in a Kendo window (an iframe); the page inside closes it through its parent.
var MyLibraryJs = {
    JqPluginExt: {
        // Opens url in the Kendo window of the element with that id, made on first use; onClose gets
        // the page inside (jQuery) when the window closes.
        fnKendoWindowOpen: function (id, url, title, onClose) {
            var div = $('#' + id);
            if (!div.length) div = $('<div/>', { id: id }).appendTo('body');
            var win = div.data('kendoWindow') || div.kendoWindow({ iframe: true, modal: true, animation: false, width: '90%', height: '85%' }).data('kendoWindow');
            win.unbind('close').bind('close', function () { if (onClose) onClose(div.find('iframe').contents()); });
            win.title(title);
            win.refresh({ url: url });
            win.center().open();
        },
        // Closes the page's open Kendo windows.
        fnKendoWindowClose: function () {
            $('[data-role=window]').each(function () { $(this).data('kendoWindow').close(); });
        }
    }
};
