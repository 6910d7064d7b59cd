// Put into the main page's JSDisableSelection element: the page's text cannot be selected or dragged.
document.onselectstart = function () { return false; };
document.ondragstart = function () { return false; };
