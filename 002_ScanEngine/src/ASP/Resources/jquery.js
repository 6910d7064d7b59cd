// Not used by any page here: the pages run with plain script only.
