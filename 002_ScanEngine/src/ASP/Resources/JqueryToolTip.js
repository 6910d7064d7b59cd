// Not used by any page here: tool tips are shown without a script.
