// Not used by any page here.
